/*
 * Banishes every target card. Each card is flagged as destroyed by a skill and passed to its own
 * player's card management with the BANISH action, and those VFX play in parallel after the skill
 * effect. Targets are first split by zone (field, hand, deck) so the battle log can report each
 * group. In forecast mode those lists stay null and nothing is logged. Apply is the AI's virtual
 * counterpart.
 */
using CardDataListAccess;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// SkillBase の実装クラス
/// </summary>
public class Skill_banish : SkillBase {
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm">スキルパラメータ</param>
    public Skill_banish(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

	#endregion	// コンストラクタ

	#region パブリックメソッド

	/// <summary>
	/// 発動初回のみ必要な各種処理をここで記述する
	/// 映像の再生が必要な場合はVFXクラスのインスタンスを返す
	/// </summary>
	public override VfxBase Start( CallParameter parameter ) {
		// 予測モード時、スキルログを残さない。
		// ※予測モード時は何かしら表示要素が存在する処理の呼び方なので個別に対応
		//　　リソースの再生以外はログのみを残していて予測モードで再生していないので対応しない
		var fieldCards = (BattleMgrBase.IsForecast) ? null : parameter.targetCards.Where(c => c.IsOnField).ToList();
		// The split is taken before the banish loop runs, so it reflects where each card was when
		// the skill fired.
		var handCards = (BattleMgrBase.IsForecast) ? null : parameter.targetCards.Where(c => c.IsInHand).ToList();
		var deckCards = (BattleMgrBase.IsForecast) ? null : parameter.targetCards.Where(c => c.IsInDeck).ToList();

		//バニッシュ発動
		var processor = ParallelVfxPlayer.Create();
		foreach (var targetCard in parameter.targetCards) {
			// The flag is set before the card is handed to card management.
			targetCard.FlagCardAsDestroyedBySkill();
			processor.Register( targetCard.SelfBattlePlayer.CardManagement( targetCard, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.BANISH ) );
		}

		// エフェクト再生
		var effect = CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards);

		//発動ログ
		if( !SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle ) {
			if (fieldCards != null) {
				BattleLogManager.GetInstance().AddLogSkillDeath(fieldCards, this);
			}
			if (handCards != null) {
				// Hand banishes are logged once for the player's cards and once for the
				// opponent's, with the bool marking the side. Either list may be empty.
				BattleLogManager.GetInstance().AddLogSkillBanishHand(handCards.Where((c) => c.IsPlayer).ToList(), true, this);
				BattleLogManager.GetInstance().AddLogSkillBanishHand(handCards.Where((c) => !c.IsPlayer).ToList(), false, this);
			}
			if (deckCards != null) {
				// Deck banishes are split by side the same way, but without a side flag.
				BattleLogManager.GetInstance().AddLogSkillBanishDeck(deckCards.Where((c) => c.IsPlayer).ToList(), this);
				BattleLogManager.GetInstance().AddLogSkillBanishDeck(deckCards.Where((c) => !c.IsPlayer).ToList(), this);
			}
		}

		// The effect plays first, then all banishes together.
		return SequentialVfxPlayer.Create(effect, processor);
	}

	/// <summary>
	/// AIの仮想実行時の処理
	/// </summary>
	public override void Apply(AIVirtualCard card) {
		card.Banish();
	}

	#endregion	// パブリックメソッド
}
