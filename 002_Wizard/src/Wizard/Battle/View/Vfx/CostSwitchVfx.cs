/*
 * A sequence whose instant step, at play time, queues an enhance effect on the cost label for the
 * player's own card while it is in hand. For any other card, or a null delegate, the step does
 * nothing.
 */
using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class CostSwitchVfx : SequentialVfxPlayer
    {
        private readonly IBattleCardView _view;
        private readonly Func<bool> _getIsInHandCard;

        public CostSwitchVfx(IBattleCardView view, Func<bool> getIsInHandCard)
        {
            GameObject effectGameObject = null;
            _view = view;
            _getIsInHandCard = getIsInHandCard;

            Register(InstantVfx.Create(() =>
            {
                /*
                 * 手札にある自分カードの場合はコスト表示にエフェクトを出す
                 */
                if (!(_view.CardInfo.IsPlayer && getIsInHandCard != null && _getIsInHandCard()))
                {
                    return;
                }
                Register(new WaitLoadEffectVfx("stt_act_enhance_1", (e) => effectGameObject = e));
                Register(new PlayEffectVfx(() => effectGameObject, _view.CardTemplate.NormalCostLabelTemp.transform, true));
            }));
        }
    }
}
