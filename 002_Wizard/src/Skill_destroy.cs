/*
 * Destroys every target card through its owner's card management, after first recording the
 * destructible targets on each side's battle player. Each target is flagged as destroyed by a
 * skill before its destroy request, so later reflect-on-attack handling can tell skill destruction
 * apart. The skill effect plays first, then all destroy effects together, and outside virtual
 * battles the targets that ended up dead are logged.
 */
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// スキル効果 「破壊」処理.  
/// </summary>
public class Skill_destroy : SkillBase {

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Skill_destroy(SkillParameter skillPrm, string option)
		: base(skillPrm, option) {
	}

	/// <summary>
    /// スキル効果を開始する.
    /// </summary>
	public override VfxBase Start(CallParameter parameter) {
		var vfxPlayer = ParallelVfxPlayer.Create();
		SequentialVfxPlayer vfxSeq = SequentialVfxPlayer.Create();

        var targetCardList = parameter.targetCards.ToList();
        // Targets are split by whether they are on the same side as the skill's owner, so each
        // player's list holds only its own cards.
        var playerCards = targetCardList.Where(c => SkillPrm.ownerCard.IsPlayer == c.IsPlayer);
        var opponentCards = targetCardList.Where(c => !(SkillPrm.ownerCard.IsPlayer == c.IsPlayer));
        // Both lists are replaced on every call, and cards marked IsIndestructible are left out of
        // them, although they are still passed to CardManagement below.
        SkillPrm.ownerCard.SelfBattlePlayer.SkillDestroyCards = playerCards.Where(c => !c.IsIndestructible).ToList();
        SkillPrm.ownerCard.OpponentBattlePlayer.SkillDestroyCards = opponentCards.Where(c => !c.IsIndestructible).ToList();

        // 追加する.
        foreach (var c in parameter.targetCards) {
            // スキル効果により破壊されるものには処理に対する識別情報をﾌﾗｸﾞで持っておく
            // [攻撃時反射]の処理に対応するため
            c.FlagCardAsDestroyedBySkill();
            // Each card is sent to its own player's CardManagement, not the owner's, so opponent
            // cards are handled by the opponent side.
            vfxPlayer.Register(c.SelfBattlePlayer.CardManagement(c, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY));
        }

        // スキルエフェクト
        vfxSeq.Register(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        vfxSeq.Register(vfxPlayer);

        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle) {
            // Only targets whose IsDead is true at this point are logged as killed.
            BattleLogManager.GetInstance().AddLogSkillDeath(parameter.targetCards.Where(c => c.IsDead).ToList(), this);
        }

        return vfxSeq;
	}

    /// <summary>
    /// スキル効果を反映する(即時).  
    /// AI向け.  
    /// </summary>
    public override void Apply(AIVirtualCard card) {
        // In the AI simulation the effect is simply the virtual card's Destroy.
        card.Destroy();
    }

}
