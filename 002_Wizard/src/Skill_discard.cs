/*
 * Discards the target cards, splitting them by side and handing each group to its own battle
 * player. Each group is added to that player's SkillDiscards and logged before the cards are
 * moved. Both players' CardManagement calls then run in DESTROY mode, and their effects play in
 * parallel.
 */
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// スキル効果 「捨てる」処理.  
/// </summary>
public class Skill_discard : SkillBase {
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Skill_discard(SkillParameter skillPrm, string option)
		: base(skillPrm, option) {
	}

	/// <summary>
	/// スキル効果を開始する.
	/// </summary>
	public override VfxBase Start(CallParameter parameter) {
		var vfxPlayer = ParallelVfxPlayer.Create();

        // 「プレイヤーのカードを捨てる」「相手プレイヤーのカードを捨てる」それぞれに対して捨てるﾊﾞﾄﾙｶｰﾄﾞを記憶する
        var selfDiscards = parameter.targetCards.Where(c => (c.IsPlayer == SkillPrm.selfBattlePlayer.IsPlayer)).ToList();        // 自分のカードを捨てる
        // Each target is compared against both players' IsPlayer flags, so every card lands in the
        // list of the side it belongs to.
        var opponentDiscards = parameter.targetCards.Where(c => (c.IsPlayer == SkillPrm.opponentBattlePlayer.IsPlayer)).ToList();  // 相手のカードを捨てる

        // AddRange appends to any discards already recorded, so several discard effects in one
        // resolution build up in the same list.
        SkillPrm.selfBattlePlayer.SkillDiscards.AddRange(selfDiscards);
        SkillPrm.opponentBattlePlayer.SkillDiscards.AddRange(opponentDiscards);

        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle) {
            BattleLogManager.GetInstance().AddLogSkillDiscard(selfDiscards, SkillPrm.selfBattlePlayer.IsPlayer, this);
            // A log entry is written for each side even when that side's list is empty.
            BattleLogManager.GetInstance().AddLogSkillDiscard(opponentDiscards, SkillPrm.opponentBattlePlayer.IsPlayer, this);            
        }

        // 追加する.
        vfxPlayer.Register(SkillPrm.selfBattlePlayer.CardManagement(selfDiscards, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY));
        // Both groups go through DESTROY mode; the discard differs from a destroy only in the
        // lists and logs recorded above.
        vfxPlayer.Register(SkillPrm.opponentBattlePlayer.CardManagement(opponentDiscards, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY));

        return vfxPlayer;
	}
}
