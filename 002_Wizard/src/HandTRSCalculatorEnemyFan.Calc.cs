using UnityEngine;

public partial class HandTRSCalculatorEnemyFan
{
	/// <summary>
	/// The opponent's fan runs right to left, face down and hanging from the top edge; an open
	/// hand (admin watching) faces up and drops by OPEN_NORMAL_POS_Y.
	/// </summary>
	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex,
		ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate = 0f, t2 = 0f, t3 = 0f;
		CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
		float width = CalHandAllWidth(handMax);
		float x = Mathf.Lerp(-width * 0.5f, width * 0.5f, t2);
		float tilt = Mathf.Lerp(-10f, 10f, t2);
		bool isOpen = IsOpenCard();
		var rot = isOpen ? new Vector3(0f, OPEN_ROT_Y, 0f) : CARD_ROT;

		if (state == HandControl.HandState.Zoom)
		{
			retPos = new Vector3(x * (1f + ZOOM_POS_X_COEFFICIENT * handMax) - ZOOM_POS_X_ADD,
				ZOOM_POS_Y_ADD - ZOOM_POS_Y_COEFFICIENT * (1f - t3) + (isOpen ? OPEN_ZOOM_POS_OFFSET_Y : 0f),
				ZOOM_POS_Z - handIndex);
			retRot = rot + new Vector3(0f, 0f, tilt * 0.5f);
			retScale = ZOOM_SCALE;
			return;
		}

		retPos = new Vector3(x, HIDE_POS_Y * (1f - t3) + (isOpen ? OPEN_NORMAL_POS_Y : 0f), HIDE_POS_Z - handIndex);
		retRot = rot + new Vector3(0f, 0f, tilt);
		retScale = HIDE_SCALE;
	}
}
