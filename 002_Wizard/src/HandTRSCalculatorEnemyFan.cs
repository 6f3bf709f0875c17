/*
 * Fan arrangement calculator for the enemy hand, holding tuning constants for a zoomed card's
 * position and passing the hand anchor to the enemy base.
 */
using UnityEngine;
using Wizard.Battle.View.Cache;

public partial class HandTRSCalculatorEnemyFan : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.04f;
	private const float ZOOM_POS_X_ADD = 130f;
	private const float ZOOM_POS_Y_COEFFICIENT = 40f;
	private const float ZOOM_POS_Y_ADD = -20f;
	private const float ZOOM_POS_Z = -30f;

	public HandTRSCalculatorEnemyFan(Vector3 handPos)
		: base(handPos)
	{
	}
}
