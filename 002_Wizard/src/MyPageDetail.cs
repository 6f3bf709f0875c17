using System;
using System.Collections.Generic;

public class MyPageDetail
{
    /// <summary>The server's check_unfinished_battle: how a battle left unfinished ended.</summary>
    public enum eCheckUnfinishedBattle
    {
        NoData = 0,
        FinishBattleWaiting = 1,
        DataNotFoundCommunicationError = 2,
        InvalidData = 3,
        TimeOut = 4
    }

    /// <summary>The server's is_win of an unfinished battle; 0 means it ended outside the reception time.</summary>
    public enum BattleResult
    {
        Win = 1,
        Lose = 2
    }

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
