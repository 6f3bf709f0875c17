using System;
using System.Collections.Generic;

public class MyPageDetail
{
    public int unread_mail_count;

    public int last_announce_id;

    /// <summary>
    /// Reads DateTime.MinValue when nothing sets it; the counts below read 0.
    /// </summary>
    public DateTime last_announce_time;

    public List<Wizard.NetworkDefine.MAINTENANCE_TYPE> maintenance_code_list;

    public int unreceived_mission_reward_count;

    public int ReceiveFriendApplyCount;

    public int ReceiveInviteCount;

    public bool IsExistUnfinishedBattle { get; set; }

    public int BattleFinishWaitTime { get; set; }
}
