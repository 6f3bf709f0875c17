using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The side the user plays, with its views.
/// </summary>
public class BattlePlayer : BattlePlayerBase
{
	public BattlePlayer(BattleMgrBase battleMgr)
		: base(battleMgr, true)
	{
	}

	/// <summary>
	/// The user's emotes.
	/// </summary>
	public IPlayerEmotion PlayerEmotion { get { return Emotion as IPlayerEmotion; } }

	/// <summary>
	/// The user's view of this side.
	/// </summary>
	public BattlePlayerView PlayerBattleView { get { return BattleView as BattlePlayerView; } }

	protected override BattlePlayerViewBase CreateBattleView()
	{
		return IsNullView ? (BattlePlayerViewBase)new NullPlayerBattleView() : new BattlePlayerView(this);
	}

	public override BattlePlayerBase CreateVirtualPlayer()
	{
		return new BattlePlayer(_battleMgr.GetVirtualBattleMgr());
	}

	protected override VfxBase CreateDrawVfx(IEnumerable<BattleCardBase> cards)
	{
		var list = cards.ToList();
		return SequentialVfxPlayer.Create(new PlayerDrawCardVfx(list), new PlayerEndDrawVfx(list));
	}
}
