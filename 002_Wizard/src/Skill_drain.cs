/*
 * Gives life drain to the target cards, adds a buff entry on each one and removes the effect on
 * Stop or when a card loses its skills. Each target is recorded in a container list along with its
 * buff info. A one-time lose-skill handler removes the buff, drops the container so Stop skips
 * that card, and returns a forced deprive. Outside virtual battles the gain is logged and the buff
 * gets display text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// スキル効果 「ライフドレイン」処理.
/// </summary>
public class Skill_drain : SkillBase {

    /// <summary>
    /// Pairs each drained card with the buff entry added for it; removed from by Stop and by the
    /// lose-skill handlers.
    /// </summary>
    private readonly List<BuffInfoContainer> _buffinfoContainer = new List<BuffInfoContainer>();
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public Skill_drain(SkillParameter skillPrm, string option)
        : base(skillPrm, option) {
    }

    /// <summary>
    /// スキル効果を開始する.
    /// </summary>
    public override VfxBase Start(CallParameter parameter) {
        // 付与するﾊﾞﾌの効果名称
        string text = (SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle) ? string.Empty : BattleLogUtility.BuildTextGain(SkillGainType.Drain, SkillPrm.ownerCard, 0);

        var vfxPlayer = ParallelVfxPlayer.Create();

        // ﾊﾞﾌを付与する.
        foreach (var c in parameter.targetCards) {
            BattleCardBase target = c;
            // The drain icon is queued only for a card that does not already report IsDrain, and
            // it is registered before the give effect, so it shows first.
            if (!target.IsDrain) {      // ﾄﾞﾚｲﾝ常駐は先に付与する.
                vfxPlayer.Register(InstantVfx.Create(() => target.BattleCardView.BattleCardIconAnimations.AddSkillIcon("drain", "battle_notice_status_07")));
            }
            var vfx = target.SkillApplyInformation.GiveDrain();
            BattleCardBase targetCard = target;
            // The buff entry is captured by the handler below as well as stored in the container,
            // so both removal paths drop the same entry.
            var buff = this.AddBuffInfoIfNeeded(target, text);
            
            var contant = new BuffInfoContainer(targetCard, buff);
            _buffinfoContainer.Add(contant);
            target.OnLoseSkillOneTime += () => {
                                                // The buff is removed before the container, so the
                                                // icon disappears even though Stop will no longer
                                                // visit this card.
                                                targetCard.RemoveBuffInfo(buff);
                                                _buffinfoContainer.Remove(contant);
                                                return targetCard.SkillApplyInformation.FourceDepriveDrain();
                                            };
            vfxPlayer.Register(vfx);
        }
        // Nothing is logged for an empty target list or in a virtual battle.
        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && parameter.targetCards.Count() > 0) {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Drain, 0);
        }

        // スキルエフェクト.
        return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), vfxPlayer);
    }

    /// <summary>
    /// スキル効果を終了する.
    /// </summary>
    public override VfxBase Stop() {
        // ﾊﾞﾌｱｲｺﾝ追加解除.
        base.Stop();

        ParallelVfxPlayer vfxPlayer = ParallelVfxPlayer.Create();
        foreach (var c in _buffinfoContainer) {            
            // Stop uses the normal deprive for cards whose handlers have not fired, removing each
            // buff entry as it goes.
            var vfx = c._targetCard.SkillApplyInformation.DepriveDrain();
            c._targetCard.RemoveBuffInfo(c._buffInfo);
            vfxPlayer.Register(vfx);
        }

        _buffinfoContainer.Clear();
        return vfxPlayer;
    }

}
