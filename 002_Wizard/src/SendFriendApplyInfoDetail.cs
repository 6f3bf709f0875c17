/*
 * Holds the remaining and maximum apply counts plus a FriendApply list, allocated empty at
 * construction.
 */
using System.Collections.Generic;

public class SendFriendApplyInfoDetail
{
    public int                  remainingApplyCount;
    public int                  sendApplyMaxCount;
    public List<FriendApply>    applyList   = new List<FriendApply>();
}
