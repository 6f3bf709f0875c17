/*
 * Flat arrangement calculator for the enemy hand, holding a zoomed card's position constants and
 * passing the hand anchor to the enemy base.
 */
using UnityEngine;

using Wizard.Battle.View.Cache;

public partial class HandTRSCalculatorEnemyFlat : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f;
	private const float ZOOM_POS_X_ADD = -80f;
	private const float ZOOM_POS_Y = -145f;
	private const float ZOOM_POS_Z = -35f;
	
	public HandTRSCalculatorEnemyFlat(Vector3 handPos)
		: base(handPos)
	{
	}
}
