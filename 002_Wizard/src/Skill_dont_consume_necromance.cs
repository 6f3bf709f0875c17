/*
 * Grants target cards an effect that stops the necromancy resource from being consumed, and takes
 * it away again on Stop or when a card loses its skills. Affected cards are tracked in a list. A
 * one-time lose-skill handler removes its card from the list and returns a forced deprive, and
 * Stop then deprives only the cards still listed.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// スキル効果 「【軌跡の神砂】を使用した時も、神砂を消費しない」処理.  
/// </summary>
public class Skill_dont_consume_necromance : SkillBase {

    /// <summary>
    /// Holds the cards that still carry this effect; Stop iterates it, and the handlers shrink it.
    /// </summary>
    private List<BattleCardBase> _targetCardList = new List<BattleCardBase>(); 
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public Skill_dont_consume_necromance(SkillParameter skillPrm, string option)
        : base(skillPrm, option) {
    }

    /// <summary>
    /// スキル効果を開始する.
    /// </summary>
    public override VfxBase Start(CallParameter parameter) {
        var vfxPlayer = ParallelVfxPlayer.Create();

        // 対象カードにﾊﾞﾌを付与する.
        foreach (var c in parameter.targetCards) {
            var vfx = c.SkillApplyInformation.GiveDontConsumeNecromance();
            // A per-iteration copy is captured so each handler removes and deprives its own card.
            BattleCardBase targetCard = c;
            _targetCardList.Add(c);
            c.OnLoseSkillOneTime += () =>
            {
                _targetCardList.Remove(targetCard);
                return targetCard.SkillApplyInformation.ForceDepriveDontConsumeNecromance();
            };
            vfxPlayer.Register(vfx);
        }

        // The gain is logged only outside virtual battles and only when there is at least one
        // target; the value 0 is passed.
        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && parameter.targetCards.Count() > 0) {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.DontConsumeNecromance, 0);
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
        foreach (var c in _targetCardList) {            
            // The normal deprive is used here, while the lose-skill path uses the forced variant.
            var vfx = c.SkillApplyInformation.DepriveDontConsumeNecromance();
            vfxPlayer.Register(vfx);
        }
        // Clearing ensures a second Stop has nothing left to deprive.
        _targetCardList.Clear();

        return vfxPlayer;
    }
}
