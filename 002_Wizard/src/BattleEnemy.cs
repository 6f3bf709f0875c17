using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The side the enemy AI plays, with its views.
/// </summary>
public class BattleEnemy : BattlePlayerBase
{
	public BattleEnemy(BattleMgrBase battleMgr)
		: base(battleMgr, false)
	{
		EnableEnemyAI = true;
	}

	/// <summary>
	/// Whether the AI takes this side's turns.
	/// </summary>
	public bool EnableEnemyAI { get; set; }

	public BattleEnemyView BattleEnemyView { get { return BattleView as BattleEnemyView; } }

	protected override BattlePlayerViewBase CreateBattleView()
	{
		return IsNullView ? (BattlePlayerViewBase)new NullEnemyBattleView() : new BattleEnemyView(this);
	}

	public override BattlePlayerBase CreateVirtualPlayer()
	{
		return new BattleEnemy(_battleMgr.GetVirtualBattleMgr());
	}

	protected override VfxBase CreateDrawVfx(IEnumerable<BattleCardBase> cards)
	{
		var list = cards.ToList();
		return SequentialVfxPlayer.Create(new OpponentDrawCardVfx(list), new OpponentDrawCardToHandVfx(list, 0.4f, string.Empty));
	}

	/// <summary>
	/// The enemy's "thinking" while its turn runs.
	/// </summary>
	public VfxBase CreateThinkingVfx(BattleMgrBase battleMgr)
	{
		if (IsNullView)
		{
			return NullVfx.GetInstance();
		}
		return WaitVfx.Create(1.5f);
	}
}
