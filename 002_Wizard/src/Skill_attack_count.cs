/*
 * Sets each target card's attack count to the attack_count option and, when that option reads
 * "recovery", also resets the card's used attacks. The count is applied as a delta from the card's
 * current maximum and stored with its buff in a CardPair, so Stop can undo exactly that delta. A
 * one-time skill-loss handler on each target instead force-removes the state and drops its pair.
 * Stop therefore only touches pairs still listed.
 */
using CardDataListAccess;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// SkillBase の実装クラス
/// </summary>
public class Skill_attack_count : SkillBase {
    #region パブリック定数

    /// <summary>
    /// Holds a target, the delta given to it and the buff shown for it, since Stop needs all three
    /// to undo the effect.
    /// </summary>
    public class CardPair
    {
		public CardPair(BattleCardBase card, int sub, BuffInfo buffInfo)
		{
			this.card = card;
			this.Sub = sub;
			this.buffInfo = buffInfo;
		}

		public BattleCardBase card { get; private set; }
		public int Sub { get; private set; }

		public BuffInfo buffInfo { get; private set; }
	}
	#endregion	// パブリック定数

	#region コンストラクタ

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="skillPrm">スキルパラメータ</param>
	public Skill_attack_count( SkillParameter skillPrm, string option ) : base( skillPrm, option ) { }
	#endregion

	#region パブリックメソッド

	/// <summary>
	/// 発動初回のみ必要な各種処理をここで記述する
	/// 映像の再生が必要な場合はVFXクラスのインスタンスを返す
	/// </summary>
	public override VfxBase Start( CallParameter parameter ) {
		// -1 marks the option as absent, which skips the count change.
		const int NULL_COUNT = -1;

		int  add_count       = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.attack_count, NULL_COUNT);
		bool is_recovery	 = OptionValue.GetString(SkillFilterCreator.ContentKeyword.attack_count, string.Empty) == "recovery";

		var skillEffect = SequentialVfxPlayer.Create();
		foreach (var targetCard in parameter.targetCards)
		{
			if (add_count != NULL_COUNT)
			{
				//ログ表示の前に攻撃回数が変わっているからバフ表示される前に攻撃回数を取得しておく
				var buff = SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle ? null :
					AddBuffInfoIfNeeded(targetCard, BattleLogUtility.BuildTextGain(SkillGainType.AttackCount, SkillPrm.ownerCard, add_count));

				// This is read before GiveAttackCount, so the delta is measured against the
				// pre-skill count.
				int max_jount = targetCard.MaxAttackableCount;
				int sub = 0;
				//表示される値は実際の効果
				sub = add_count - max_jount;
				skillEffect.Register(targetCard.SkillApplyInformation.GiveAttackCount(sub));
				var pair = new CardPair(targetCard, sub, buff);
				targetCard.OnLoseSkillOneTime += delegate
				{
					targetCard.RemoveBuffInfo(buff);
					attackCountlist.Remove(pair);
					targetCard.SkillApplyInformation.ForceDepriveAttackCount();
					return NullVfx.GetInstance();
				};
				this.attackCountlist.Add(pair);
			}

			// 攻撃可能回数リセット
			if (is_recovery) {
				skillEffect.Register(targetCard.RecoveryAttackCount());
			}
		}

		// The skill effect is registered after the per-card VFX, so it plays last in this
		// sequence.
		skillEffect.Register(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));

		//発動ログ
		if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle)
		{
			if (is_recovery) {
				BattleLogManager.GetInstance().AddLogSkillAttackCountRecovery(parameter.targetCards.ToList(), this);
			} else {
				BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.AttackCount, add_count);
			}
		}

		return skillEffect;
	}

	public override VfxBase Stop()
	{
		var processor = ParallelVfxPlayer.Create();
		// The base Stop VFX runs in parallel with the deprive VFX.
		processor.Register(base.Stop());
		foreach (var targetCard in attackCountlist)
		{
			targetCard.card.RemoveBuffInfo(targetCard.buffInfo);
			processor.Register(targetCard.card.SkillApplyInformation.DepriveAttackCount(targetCard.Sub));
		}
		this.attackCountlist.Clear();
		return processor;
	}
	#endregion	// パブリックメソッド

	private List<CardPair> attackCountlist = new List<CardPair>();

}
