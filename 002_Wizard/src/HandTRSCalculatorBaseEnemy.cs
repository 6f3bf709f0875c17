/*
 * Shared constants and helpers for enemy hand calculators: the index rate runs from right to left,
 * CalcParam turns it into eased curve values, and IsOpenCard reports whether the enemy hand is
 * shown face up.
 */
using UnityEngine;
using Wizard.Battle.View.Cache;

public abstract class HandTRSCalculatorBaseEnemy : HandTRSCalculatorBase
{
	protected const float HIDE_POS_Y = -7.5f;
	protected const float HIDE_POS_Z = 0.0f;

	protected float OPEN_ROT_Y = -5f;
	protected float OPEN_NORMAL_POS_Y = -47.5f;
	protected float OPEN_ZOOM_POS_OFFSET_Y = -130f;

	protected static readonly Vector3 HIDE_SCALE = new Vector3(0.7f, 0.7f, 0.7f);
	protected static readonly Vector3 ZOOM_SCALE = new Vector3(1f, 1f, 1f);
	protected static readonly Vector3 CARD_ROT = new Vector3(0f, 183f, 0f);

	public HandTRSCalculatorBaseEnemy(Vector3 handPos)
		: base(handPos)
	{
	}

	/// <summary>
	/// The first card gets 1 and the last 0; with 5 cards, index 1 gives 0.75. A single card gives
	/// 0.
	/// </summary>
	protected float CalcHandIndexRate(int handMax, int handIndex)
	{
		if (handMax > 1)
		{
			return 1.0f - (handIndex) / (float)(handMax - 1);
		}
		return 0.0f;
	}

	/// <summary>
	/// retT2 passes the rate through easeOutQuad in its lower half and easeInQuad in its upper
	/// half, each scaled into one half of the range; retT3 is twice the distance of retT2 from 0.5.
	/// </summary>
	protected void CalcParam(int handMax, int handIndex,
		ref float retRateRtoL, ref float retT2, ref float retT3)
	{
		retRateRtoL = CalcHandIndexRate(handMax, handIndex);

		if (retRateRtoL < 0.5f)
		{
			retT2 = MotionUtils.GetEase(retRateRtoL * 2.0f, MotionUtils.EaseType.easeOutQuad) * 0.5f;
		}
		else
		{
			retT2 = MotionUtils.GetEase((retRateRtoL * 2.0f) - 1.0f, MotionUtils.EaseType.easeInQuad) * 0.5f + 0.5f;
		}
		retT3 = Mathf.Abs(retT2 - 0.5f) * 2.0f;
	}

	/// <summary>
	/// Cards are open only when watching a battle as an admin.
	/// </summary>
	protected bool IsOpenCard()
	{
		if (GameMgr.GetIns().IsWatchBattle && GameMgr.GetIns().IsAdmin)
		{
			return true;
		}
		return false;
	}
}
