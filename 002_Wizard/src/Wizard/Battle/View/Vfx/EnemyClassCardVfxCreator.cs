/*
 * Enemy side of the class card effects: it passes false as the player flag. For destroy and retire
 * it appends a DestroyClassVfx, built with the enemy skin ID, after the base removal sequence. The
 * damage event setup only forwards to the base.
 */
namespace Wizard.Battle.View.Vfx {
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;
    using Wizard.Battle.Resource;

    /// <summary>
    /// Enemy class card vfx creator.
    /// </summary>
    public class EnemyClassCardVfxCreator : ClassCardVfxCreatorBase {
        public EnemyClassCardVfxCreator(
           ClassBattleCardViewBase battleCardView,
           BattlePlayerViewBase battleView,
            IBattleResourceMgr resourceMgr) : base(false, battleCardView, battleView, resourceMgr) {
        }
        /// <summary>
        /// 破壊演出を作成する
        /// </summary>
        /// <returns>演出</returns>
        /// <param name="deathTypes">デスタイプス.</param>
        /// <param name="battlePlayerBase">バトルプレイヤー基底.</param>
        public override VfxBase CreateDestroy(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase) {
            // The skin ID is read when the effect is created, not when it plays.
            int skinId = GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId();
            return SequentialVfxPlayer.Create(
                base.CreateDestroy(deathTypes, battlePlayerBase),
                new DestroyClassVfx(battlePlayerBase.Class.BattleCardView, battlePlayerBase, this.m_resourceMgr, skinId, false));
        }

        /// <summary>
        /// Same as destroy except the last DestroyClassVfx argument is true. The base part here
        /// also stops reflection before the class is removed.
        /// </summary>
        public override VfxBase CreateRetire(BattlePlayerBase battlePlayerBase) {
            int skinId = GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId();
            return SequentialVfxPlayer.Create(
                base.CreateRetire(battlePlayerBase),
                new DestroyClassVfx(battlePlayerBase.Class.BattleCardView, battlePlayerBase, this.m_resourceMgr, skinId, true));
        }

        /// <summary>
        /// ダメージの演出にイベントを設定する.
        /// </summary>
        /// <param name="vfx">Vfx.</param>
        protected override void SetupDamageVfxEvent(DamageVfx vfx) {
            // Adds nothing; the inherited hurt voice and motion handling stays as it is.
            base.SetupDamageVfxEvent(vfx);
        }
    }
}
