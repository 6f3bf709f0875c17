using UnityEngine;

public partial class HandTRSCalculatorPlayerFlat
{
	/// <summary>
	/// The cards stand in an even row with no tilt; zoomed, the row widens with the card count,
	/// shifts by ZOOM_POS_X_ADD and rises to ZOOM_POS_Y.
	/// </summary>
	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex,
		ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate = CalcHandIndexRate(handMax, handIndex);
		float width = CalHandAllWidth(handMax);
		float x = Mathf.Lerp(-width * 0.5f, width * 0.5f, rate);

		if (state == HandControl.HandState.Zoom)
		{
			retPos = new Vector3(x * (1f + ZOOM_POS_X_COEFFICIENT * handMax) + ZOOM_POS_X_ADD, ZOOM_POS_Y, ZOOM_POS_Z - handIndex);
			retRot = CARD_ROT;
			retScale = ZOOM_SCALE;
			return;
		}

		retPos = new Vector3(x, HIDE_POS_Y, HIDE_POS_Z - handIndex);
		retRot = CARD_ROT;
		retScale = HIDE_SCALE;
	}
}
