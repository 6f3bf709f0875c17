using System.Collections.Generic;
using LitJson;
using Wizard;

/// <summary>
/// Sends a finished battle's result to the server and hands the answer to the result screen:
/// experience, wins, achieved missions and achievements, and rewards. IsEnd turns true once the
/// server has answered.
/// </summary>
public interface IBattleResultReporter
{
	bool IsEnd { get; }

	int RankExp { get; }

	int AfterRankExp { get; }

	int ClassExp { get; }

	int WinCount { get; }

	int RankExpBonus { get; }

	List<UserAchievement> UserAchievement { get; }

	List<UserMission> UserMission { get; }

	List<string> TotalBpRewardMessages { get; }

	List<ReceivedReward> MissionRewards { get; }

	List<ReceivedReward> VictoryRewards { get; }

	void Report(bool isWin);

	void Destroy();

	JsonData GetFinishResponseData();
}
