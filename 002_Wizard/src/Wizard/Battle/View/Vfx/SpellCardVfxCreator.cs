/*
 * Creates spell card animations. Picking a card starts the spell-play animation, and destroying
 * one uses the action-card destroy animation. Destroying a card in hand asks isActionCard on every
 * call: if it returns true, the normal destroy animation is used; otherwise the base hand-destroy
 * animation is used.
 */
namespace Wizard.Battle.View.Vfx
{
    using System;

    using UnityEngine;
    using UI;

    /// <summary>スペルカードVfx生成クラス</summary>
    public class SpellCardVfxCreator : CardVfxCreatorBase
    {
        /// <summary>
        /// This delegate is evaluated at each CreateDestroyHand call, so the answer reflects the
        /// card's state at that moment.
        /// </summary>
        private Func<bool> isActionCard;

        /// <param name="isPlayer">プレイヤービューの物か？</param>
        public SpellCardVfxCreator(bool isPlayer, BattleCardView battleCardView, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr, System.Func<bool> isActionCard)
        : base(isPlayer, battleCardView, resourceMgr)
        {
            this.isActionCard = isActionCard;
        }

        /// <summary>カードを持つVFXを生成します。</summary>
        /// <returns>カードを持つVFXを実行するためのクラス</returns>
        public override VfxBase CreatePick()
        {
            return new StartPlaySpellVfx(this._battleCardView);
        }

        public override VfxBase CreateDestroy(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
        {
            // The death type is ignored; the same destroy animation is built for every death type.
            return new DestroyActionCardVfx(this._battleCardView, battlePlayerBase, this.m_resourceMgr);
        }

        public override VfxBase CreateDestroyHand(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
        {
            if (isActionCard())
            {
                return this.CreateDestroy(deathTypes, battlePlayerBase);
            }
            return base.CreateDestroyHand(deathTypes, battlePlayerBase);
        }
    }
}
