/*
 * Shared constants and helpers for player hand calculators: the index rate runs from left to
 * right, both halves of the curve use easeOutQuad, and retT3 is inverted compared with the enemy
 * version.
 */
using UnityEngine;
using Wizard.Battle.Extension;
using Wizard.Battle.View;
using Wizard.Battle.View.Cache;

public abstract class HandTRSCalculatorBasePlayer : HandTRSCalculatorBase
{
	protected const float HIDE_POS_Y = 40.0f;
	protected const float HIDE_POS_Z = 0.0f;
	protected const float ZOOM_POS_Z = -30f;

	protected static readonly Vector3 CARD_ROT = new Vector3(0f, -5f, 0.0f);
	protected static readonly Vector3 HIDE_SCALE = new Vector3(0.7f, 0.7f, 0.7f);
	protected static readonly Vector3 ZOOM_SCALE = new Vector3(1.2f, 1.2f, 1.2f);

	public HandTRSCalculatorBasePlayer(Vector3 handPos) 
		: base(handPos)
	{
	}

	protected float CalcHandIndexRate(int handMax, int handIndex)
	{
		if (handMax > 1)
		{
			// With 5 cards, index 1 gives 0.25; a single card gives 0.
			return (handIndex) / (float)(handMax - 1);
		}
		return 0.0f;
	}

	protected void CalcParam(int handMax, int handIndex,
		ref float retRateLtoR, ref float retT2, ref float retT3)
	{
		retRateLtoR = CalcHandIndexRate(handMax, handIndex);

		if (retRateLtoR < 0.5f)
		{
			retT2 = MotionUtils.GetEase(retRateLtoR * 2.0f, MotionUtils.EaseType.easeOutQuad) * 0.5f;
		}
		else
		{
			retT2 = MotionUtils.GetEase((retRateLtoR * 2.0f) - 1.0f, MotionUtils.EaseType.easeOutQuad) * 0.5f + 0.5f;
		}
		// retT3 is 1 when retT2 is 0.5 and falls to 0 as retT2 reaches 0 or 1.
		retT3 = 1f - (Mathf.Abs(retT2 - 0.5f) * 2.0f);
	}
}
