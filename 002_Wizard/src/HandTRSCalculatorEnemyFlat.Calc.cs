using UnityEngine;

public partial class HandTRSCalculatorEnemyFlat
{
	/// <summary>
	/// The opponent's cards in an even row, right to left; zoomed, the row widens, shifts by
	/// ZOOM_POS_X_ADD and drops to ZOOM_POS_Y.
	/// </summary>
	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex,
		ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate = CalcHandIndexRate(handMax, handIndex);
		float width = CalHandAllWidth(handMax);
		float x = Mathf.Lerp(-width * 0.5f, width * 0.5f, rate);
		bool isOpen = IsOpenCard();
		var rot = isOpen ? new Vector3(0f, OPEN_ROT_Y, 0f) : CARD_ROT;

		if (state == HandControl.HandState.Zoom)
		{
			retPos = new Vector3(x * (1f + ZOOM_POS_X_COEFFICIENT * handMax) + ZOOM_POS_X_ADD,
				ZOOM_POS_Y + (isOpen ? OPEN_ZOOM_POS_OFFSET_Y : 0f),
				ZOOM_POS_Z - handIndex);
			retRot = rot;
			retScale = ZOOM_SCALE;
			return;
		}

		retPos = new Vector3(x, HIDE_POS_Y + (isOpen ? OPEN_NORMAL_POS_Y : 0f), HIDE_POS_Z - handIndex);
		retRot = rot;
		retScale = HIDE_SCALE;
	}
}
