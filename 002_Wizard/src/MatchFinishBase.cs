using System.Collections.Generic;
using LitJson;

/// <summary>
/// What the server answers at the end of a free, rank, room or two pick match, as filled by
/// BattleFinishResponsProcessing: the result, class experience and level, achieved missions and
/// achievements with their rewards, victory rewards and battle point reward messages.
/// </summary>
public class MatchFinishBase
{
	public JsonData _responseData;

	public BattleMgrBase.BATTLE_RESULT_TYPE battleResult;

	public int get_class_chara_experience = 0;

	public int class_chara_experience = 0;

	public int class_chara_level = 0;

	public List<ReceivedReward> _victoryRewards = new List<ReceivedReward>();

	public List<string> totalBpRewardMessages = new List<string>();

	public MatchFinishBase()
	{
		AchievedInfo = new AchievedInfo();
	}

	public AchievedInfo AchievedInfo { get; private set; }

	public List<UserMission> achieved_mission_list { get { return AchievedInfo._missions; } }

	public List<UserAchievement> achieved_achievement_list { get { return AchievedInfo._achievements; } }

	public List<ReceivedReward> _missionRewards { get { return AchievedInfo._rewards; } }
}
