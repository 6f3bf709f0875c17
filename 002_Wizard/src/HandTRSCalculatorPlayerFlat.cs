/*
 * Flat arrangement calculator for the player hand, holding zoomed-card position constants.
 */
using UnityEngine;
using Wizard.Battle.View.Cache;

public partial class HandTRSCalculatorPlayerFlat : HandTRSCalculatorBasePlayer
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f;
	private const float ZOOM_POS_X_ADD = 65f;
	private const float ZOOM_POS_Y = 80f;

	public HandTRSCalculatorPlayerFlat(Vector3 handPos)
		: base(handPos)
	{
	}
}
