/*
 * Holds an approve count and a list of FriendApply entries, with the list allocated empty at
 * construction.
 */
using System.Collections.Generic;

public class ReceiveFriendApplyInfoDetail
{
    public int                  approveApplyCount;
    public List<FriendApply>    applyList   = new List<FriendApply>();
}
