/*
 * Lays out the opponent's hand. It picks a flat or fan layout calculator anchored at a fixed local
 * position, then moves each card that is not queued to be played to its slot. RearrangeHand calls
 * the inherited RecalculateTRS with the count of remaining cards before it reads the inherited
 * _cardPos, _cardRot and _cardScale by index.
 */
using System.Collections.Generic;
using System.Linq;
using CC;
using Wizard.Battle.View;
using UnityEngine;

public class HandControlEnemy : HandControl
{
    public HandControlEnemy(GameObject gameObject, BattleCamera battleCamera)
            : base(gameObject, battleCamera)
    {
    }

    static readonly Vector3 HAND_POS_ENEMY = new Vector3(-500, 530, 10);

    public override Vector3 BaseHandPos { get { return HAND_POS_ENEMY; } }

    protected override HandTRSCalculatorBase CreateHandCardTRSCalculator(HandControl.ArrangeType type)
    {
        switch (type)
        {
            case HandControl.ArrangeType.Flat:
                // Only Flat gets the flat calculator; any other ArrangeType falls through to the
                // fan one.
                return new HandTRSCalculatorEnemyFlat(BaseHandPos);
            default:
                return new HandTRSCalculatorEnemyFan(BaseHandPos);
        }
    }

    public override void RearrangeHand(float time, List<BattleCardView> battleCardViewList)
    {
        // Where is deferred, so the filter runs again for Count and for the foreach, and both see
        // the same cards only if isCardQueuedToBePlayed does not change in between.
        var validBattleCardList =
            battleCardViewList.Where(c => !c.isCardQueuedToBePlayed);

        RecalculateTRS(validBattleCardList.Count());
        // i counts only the kept cards, so a queued card leaves no gap: with A, B (queued) and C,
        // A gets slot 0 and C gets slot 1.
        int i = 0;

        foreach (BattleCardView pvtCard in validBattleCardList)
        {
            var pvtGo = pvtCard.GameObject;

            // Stopping running tweens first keeps an older animation from fighting the new move or
            // the instant set.
            iTween.Stop(pvtGo);
            // A time of zero or less snaps the card at once; _cardRot holds Euler angles, hence
            // Quaternion.Euler below.
            if (time > 0)
            {
                iTween.MoveTo(pvtGo, iTween.Hash("position", _cardPos[i],
                    "time", time, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
                iTween.RotateTo(pvtGo, iTween.Hash("rotation", _cardRot[i],
                    "time", time, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
                // Scale eases with easeInExpo, unlike position and rotation.
                iTween.ScaleTo(pvtGo, iTween.Hash("scale", _cardScale[i],
                    "time", time, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
            }
            else
            {
                pvtGo.transform.localPosition = _cardPos[i];
                pvtGo.transform.localRotation = Quaternion.Euler(_cardRot[i]);
                pvtGo.transform.localScale = _cardScale[i];
            }
            i++;
        }
    }
}
