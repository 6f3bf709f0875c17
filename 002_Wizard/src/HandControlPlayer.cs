/*
 * Lays out the player's hand: it fixes the hand anchor, picks a flat or fan position, rotation and
 * scale calculator for the arrange type, and tweens cards into the slots the base class computes.
 * RearrangeHand drops cards queued to be played or hidden from the hand view, recalculates slots
 * for the remaining count, and moves each card to the slot matching its order in that filtered
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Cache;

public class HandControlPlayer : HandControl
{
	private static readonly Vector3 HAND_POS_PLAYER = new Vector3(500f, -510.0f, 10f);

	public override Vector3 BaseHandPos
	{
		get { return HAND_POS_PLAYER; }
	}

	public HandControlPlayer (GameObject gameObject, BattleCamera battleCamera)
		: base (gameObject, battleCamera)
	{

	}

	protected override HandTRSCalculatorBase CreateHandCardTRSCalculator(ArrangeType type)
	{
		switch (type)
		{
			case ArrangeType.Flat:		return new HandTRSCalculatorPlayerFlat(this.BaseHandPos);
			// Every type other than Flat gets the fan calculator, which also needs the battle
			// camera.
			default:					return new HandTRSCalculatorPlayerFan(this.BaseHandPos, _battleCamera);
		}
	}

	public override void RearrangeHand(float time, List<BattleCardView> battleCardViewList)
	{
		var aliveCardViewList = battleCardViewList.Where(c => !c.isCardQueuedToBePlayed).ToList();
		aliveCardViewList = aliveCardViewList.FindAll(cardView => !cardView.isHiddenFromHandView);
		
		GameObject obj;
		int cardCount = 0;
		
		// Slots are sized from the filtered count, so slot indices follow aliveCardViewList order.
		RecalculateTRS(aliveCardViewList.Count);
		
		foreach (BattleCardView replaceInfo in aliveCardViewList)
		{
			obj = replaceInfo.GameObject;
			// A card already in motion keeps its slot index but is not tweened, so the cards after
			// it still land in their own slots.
			if (replaceInfo.GetIsOnMove())
			{
				cardCount++;
				continue;
			}
			iTween.MoveTo(obj, iTween.Hash("position", _cardPos[cardCount], "time", time, "islocal", true, "easetype",iTween.EaseType.easeOutQuad));
			iTween.RotateTo(obj, iTween.Hash("rotation", _cardRot[cardCount], "time", time, "islocal", true, "easetype",iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(obj, iTween.Hash("scale", _cardScale[cardCount], "time", time, "islocal", true, "easetype",iTween.EaseType.easeOutQuad));
			cardCount++;
		}
	}
}
