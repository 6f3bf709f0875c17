/*
 * A sequence whose one instant step writes the new cost to the card's label. For the player's own
 * card, when getIsNotHandCard returns false and the change is not a spell charge, it also queues
 * the cost-down effect and its sound. Because the check runs at play time, it sees the card's
 * state at that moment rather than at construction.
 */
using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class CostChangeVfx : SequentialVfxPlayer
    {
        private readonly BattleCardView _view;
        private readonly int _cost;
        private readonly Func<bool> _getIsNotHandCard;
        private readonly bool _isSpellCharge;

        public CostChangeVfx(BattleCardView view, int cost, Func<bool> getIsNotHandCard, bool isSpellCharge = false)
        {
            GameObject effectGameObject = null;
            _view = view;
            _cost = cost;
            _getIsNotHandCard = getIsNotHandCard;
            _isSpellCharge = isSpellCharge;
            
            Register(InstantVfx.Create(() =>
            {
                _view.UpdateCost(_cost);
                // 自分カードで判定が偽かつスペルチャージでない場合はエフェクト・SEを出す
                if (_view.CardInfo.IsPlayer && _getIsNotHandCard != null && !_getIsNotHandCard() && !_isSpellCharge)
                {
                    // Registering from inside the running step appends the load and play steps to
                    // this sequence, so they run after the cost update. A null getIsNotHandCard
                    // means no effect is shown.
                    Register(new WaitLoadEffectAndSetSeVfx("stt_act_costdown_1", "se_stt_act_costdown_1", (e) => effectGameObject = e));
                    Register(new PlayEffectAndSeVfx(() => effectGameObject, _view.Transform));
                }
            }));
        }
    }
}
