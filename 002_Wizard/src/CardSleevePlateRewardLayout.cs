/*
 * Reparents each reward item, in list order, onto the slot object at the same index, and zeroes
 * its local position and rotation so it sits on the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class CardSleevePlateRewardLayout : MonoBehaviour {
    [SerializeField] private GameObject[] _rewardLayoutObjs = null;

    public void SetRewardObjs(List<CardSleeveRewardItem> rewardList) {
        // When the slot and item counts differ, nothing is moved.
        if (_rewardLayoutObjs.Length != rewardList.Count) {
            return;
        }
        for (int i = 0; i < rewardList.Count; i++) {
            rewardList[i].transform.parent = _rewardLayoutObjs[i].transform;
            rewardList[i].transform.localEulerAngles = Vector3.zero;
            rewardList[i].transform.localPosition = Vector3.zero;
        }
    }
}
