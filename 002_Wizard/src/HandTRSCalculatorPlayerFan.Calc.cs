using UnityEngine;

public partial class HandTRSCalculatorPlayerFan
{
	/// <summary>
	/// Pulled in: the cards fan over the hand width, the middle ones raised by HIDE_POS_Y and the
	/// outer ones tilted outwards. Zoomed: the fan widens with the card count, shifts by
	/// ZOOM_POS_X_ADD and rises towards the middle, in front of the board.
	/// </summary>
	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex,
		ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate = 0f, t2 = 0f, t3 = 0f;
		CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
		float width = CalHandAllWidth(handMax);
		float x = Mathf.Lerp(-width * 0.5f, width * 0.5f, t2);
		float tilt = Mathf.Lerp(10f, -10f, t2);

		if (state == HandControl.HandState.Zoom)
		{
			retPos = new Vector3(x * (1f + ZOOM_POS_X_COEFFICIENT * handMax) + ZOOM_POS_X_ADD,
				ZOOM_POS_Y_ADD + ZOOM_POS_Y_COEFFICIENT * t3,
				ZOOM_POS_Z - handIndex);
			retRot = new Vector3(0f, ZOOM_ROT_Y, tilt * 0.5f);
			retScale = ZOOM_SCALE;
			return;
		}

		retPos = new Vector3(x, HIDE_POS_Y * t3, HIDE_POS_Z - handIndex);
		retRot = CARD_ROT + new Vector3(0f, 0f, tilt);
		retScale = HIDE_SCALE;
	}
}
