/*
 * Applies a can't-activate-fanfare state of the type option, default "all", to each target and
 * shows it as a buff. For each target it stores a TargetAndOption and a BuffInfoContainer in two
 * lists at the same index. A one-time skill-loss handler removes both entries and the buff, and
 * force-removes the state. Stop walks the remaining entries by index, deprives the state, removes
 * the buffs and clears both lists. Start and Stop both end by refreshing hand card costs for both
 * players.
 */
using CardDataListAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// SkillBase の実装クラス
/// </summary>
public class Skill_cant_activate_fanfare : SkillBase {
    /// <summary>
    /// Keeps a target with the option type, which Stop must pass back when depriving. The option
    /// target is always empty here.
    /// </summary>
    private class TargetAndOption
    {
        public TargetAndOption(BattleCardBase target, string optionType, string optionTarget)
        {
            _target = target;
            _optionType = optionType;
            _optionTarget = optionTarget;
        }

        public BattleCardBase _target { get; private set; }
        public string _optionType { get; private set; }
        public string _optionTarget { get; private set; }
    }
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm">スキルパラメータ</param>
    public Skill_cant_activate_fanfare( SkillParameter skillPrm, string option ) : base( skillPrm, option ) { }
	#endregion	// コンストラクタ

	#region パブリックメソッド

	/// <summary>
	/// 発動初回のみ必要な各種処理をここで記述する
	/// 映像の再生が必要な場合はVFXクラスのインスタンスを返す
	/// </summary>
	public override VfxBase Start( CallParameter parameter ) {
		string option_type = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, "all");

		// In virtual battles the buff text is empty.
		String info_string = SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle ? string.Empty : BattleLogUtility.BuildTextGain(SkillGainType.CantActivateFanfare, SkillPrm.ownerCard,0);

		var outer_processor = ParallelVfxPlayer.Create();

		foreach ( var c in parameter.targetCards ) {
			var vfx1 = c.SkillApplyInformation.GiveCantActivateFanfare(option_type);
			var targetCard = c;
			var targetInfo = new TargetAndOption(targetCard, option_type, string.Empty);

			//状態を表示するのためにバフ表示
			var buff = AddBuffInfoIfNeeded(c, info_string);

			var infoContainer = new BuffInfoContainer( targetCard, buff );
			this._buffinfoContainer.Add(infoContainer);

			// The handler removes from both lists together, keeping the index alignment that Stop
			// relies on.
			c.OnLoseSkillOneTime += delegate ()
			{
				targetCard.RemoveBuffInfo(buff);
				this._buffinfoContainer.Remove(infoContainer);
				this._targetList.Remove(targetInfo);
				var vfx = targetCard.SkillApplyInformation.ForceDepriveCantActivateFanfare( option_type );
				return (vfx);
			};
			this._targetList.Add(targetInfo);
			outer_processor.Register( vfx1 );
		}
		// This no-op VFX means outer_processor holds at least one entry even when there are no
		// targets.
		outer_processor.Register( InstantVfx.Create(() => {}) );

		//発動ログ
		if( !SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && parameter.targetCards.Count() > 0 ) {
			// Logging also requires at least one target.
			BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.CantActivateFanfare,0);
		}

		// Order is skill effect, then state VFX, then cost refresh for self, then for the
		// opponent.
		return SequentialVfxPlayer.Create(
			CreateSkillEffect( SkillPrm.resourceMgr, parameter.targetCards ),
			outer_processor,
			SkillPrm.selfBattlePlayer.UpdateHandCardsCost(),	// 決め打ちだがコストも更新する
			SkillPrm.opponentBattlePlayer.UpdateHandCardsCost());
	}

	/// <summary>
	/// 付与しているスキル効果を削除
	/// </summary>
	public override VfxBase Stop()
	{
		base.Stop();
		var processor = ParallelVfxPlayer.Create();
		// Index i is used on both lists, which stay the same length and order because entries are
		// always added and removed in pairs.
		for ( int i = 0 ; i < this._targetList.Count ; ++i )
		{
			var vfx = this._targetList[i]._target.SkillApplyInformation.DepriveCantActivateFanfare(this._targetList[i]._optionType);
			this._buffinfoContainer[i]._targetCard.RemoveBuffInfo(this._buffinfoContainer[i]._buffInfo);
			processor.Register(vfx);
		}
		this._targetList.Clear();
		this._buffinfoContainer.Clear();
		processor.Register(SkillPrm.selfBattlePlayer.UpdateHandCardsCost());    // 決め打ちだがコストも更新する
		processor.Register(SkillPrm.opponentBattlePlayer.UpdateHandCardsCost());    // 決め打ちだがコストも更新する

		return (processor);
	}
	#endregion	// パブリックメソッド

	#region プライベートメンバ関数

	/// <summary>
	/// Matches _buffinfoContainer entry for entry.
	/// </summary>
	private List<TargetAndOption> _targetList = new List<TargetAndOption>();

	private List<BuffInfoContainer> _buffinfoContainer = new List<BuffInfoContainer>();

	#endregion
}
