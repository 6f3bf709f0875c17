/*
 * Gates player actions while watching a networked battle: by default it blocks attacking, emoting,
 * drag-playing cards and evolving. Each block is a write-only flag that outside code can clear. A
 * cleared flag hands the decision back to the matching NetworkTouchControl check.
 */
using UnityEngine;

public class WatchTouchControl : NetworkTouchControl
{
	private const float IDLE_TIME = 20.0f;
	private const int IDLE_EMOTE_KIND = 3;
	private Coroutine idleTimeCoroutine;
	private ClassCharaPrm.EmotionType _previousEmotionType;

	public WatchTouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround) : base(battleMgr, battleCamera, backGround)
	{
		// The constructor sets all four flags, so a new instance blocks every action until a
		// caller clears one.
		notAttackFlag = true;
		notEmoteFlag = true;
		notDragPlayCardFlag = true;
		notEvolCardFlag = true;
	}

	/// <summary>
	/// The setters are public but the getters are private, so outside code can toggle a flag while
	/// only this class reads it.
	/// </summary>
	public bool notAttackFlag { private get; set; }
	public bool notEmoteFlag { private get; set; }
	public bool notDragPlayCardFlag { private get; set; }
	public bool notEvolCardFlag { private get; set; }

	/// <summary>
	/// Each IsFeasible override works the same way: a set flag returns false before the base rule
	/// is consulted, and a cleared flag defers entirely to the base class.
	/// </summary>
	protected override bool IsFeasibleAttack()
	{
		if (notAttackFlag)
			return false;
		return base.IsFeasibleAttack();
	}

	protected override bool IsFeasibleEmote()
	{
		if (notEmoteFlag)
			return false;
		return base.IsFeasibleEmote();
	}

	protected override bool IsFeasiblePlayCard()
	{
		if (notDragPlayCardFlag)
			return false;
		return base.IsFeasiblePlayCard();
	}

	protected override bool IsFeasibleEvol()
	{
		if (notEvolCardFlag)
			return false;
		return base.IsFeasibleEvol();
	}
}
