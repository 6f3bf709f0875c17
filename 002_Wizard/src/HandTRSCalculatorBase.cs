/*
 * Base for calculators that give one hand card's position, rotation and scale from the hand state,
 * card count and index, around a hand anchor fixed at construction.
 */
using UnityEngine;
using Wizard.Battle.View.Cache;

public abstract class HandTRSCalculatorBase
{
	protected const float HAND_ALL_WIDTH = 700.0f;
	protected const float CARD_WIDTH = 200.0f;

	public abstract void CalcTRS(HandControl.HandState state, int handMax, int handIndex,
		ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale);

	protected readonly Vector3 _handPos = Vector3.zero;

	public HandTRSCalculatorBase(Vector3 handPos)
	{
		_handPos = handPos;
	}

	protected float CalHandAllWidth(int handMax)
	{
		// Spread width grows 200 per gap and is capped at 700: 3 cards give 400, 5 give 700, 1
		// gives 0.
		return Mathf.Min(CARD_WIDTH * (handMax - 1), HAND_ALL_WIDTH);
	}
}
