/*
 * Player side of the class card effects: it passes true as the player flag. Destroy and retire
 * each run the base removal first and then a DestroyClassVfx that uses the player skin ID.
 */
namespace Wizard.Battle.View.Vfx {
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;
    using Wizard.Battle.Resource;

    /// <summary>
    /// Player class card vfx creator.
    /// </summary>
    public class PlayerClassCardVfxCreator : ClassCardVfxCreatorBase {
        public PlayerClassCardVfxCreator(
           ClassBattleCardViewBase battleCardView,
           BattlePlayerViewBase battleView,
           IBattleResourceMgr resourceMgr) : base(true, battleCardView, battleView, resourceMgr) {
        }

        /// <summary>
        /// 破壊演出を作成する
        /// </summary>
        /// <returns>演出</returns>
        /// <param name="deathTypes">デスタイプス.</param>
        /// <param name="battlePlayerBase">バトルプレイヤー基底.</param>
        public override VfxBase CreateDestroy(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase) {
            // The player skin ID is fetched when this sequence is created; the final argument is
            // false for destroy.
            return SequentialVfxPlayer.Create(
                base.CreateDestroy(deathTypes, battlePlayerBase),
                new DestroyClassVfx(battlePlayerBase.Class.BattleCardView, battlePlayerBase, this.m_resourceMgr, GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId(), false));
        }

        /// <summary>
        /// The sequence runs reflection stop, removal from play, then DestroyClassVfx with true as
        /// its last argument.
        /// </summary>
        public override VfxBase CreateRetire(BattlePlayerBase battlePlayerBase) {
            return SequentialVfxPlayer.Create(
                base.CreateRetire(battlePlayerBase),
                new DestroyClassVfx(battlePlayerBase.Class.BattleCardView, battlePlayerBase, this.m_resourceMgr, GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId(), true));
        }
    }
}
