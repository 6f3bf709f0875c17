/*
 * Exposes ranked-match results from Wizard.Data.RankMatchFinish.data, read afresh on each access.
 * Unlike the other reporters in these files, it returns victory rewards and bp reward messages
 * from that data instead of null or an empty list. Report and Destroy are empty and IsEnd is
 * always true. Rank values switch on Wizard.PlayerStaticData.IsMasterRank(): master-rank players
 * get master points and no streak bonus, others get battle points and the successive-win bonus.
 */
using System.Collections.Generic;
using LitJson;
using Wizard;

public class RankMatchResultReporter : IBattleResultReporter
	{
		#region IBattleResultReporter members
		public bool 								IsEnd { get { return true; } }
		public int									RankExp { get { return GetRankExp();} }
		public int									AfterRankExp { get { return GetAfterRankExp(); } }
		public int 									ClassExp { get { return GetClassExp(); } }
		public int 									WinCount { get { return GetWinCount(); } }
		public int 									RankExpBonus { get { return GetRankExpBonus(); } }
		public List<UserAchievement> 				UserAchievement { get { return GetUserAchievementList(); } }
		public List<UserMission> 					UserMission { get { return GetUserMissionList(); } }
		public List<string> 					    TotalBpRewardMessages { get { return GetTotalBpRewardMessages(); } }
		public List<ReceivedReward>					MissionRewards { get { return Wizard.Data.RankMatchFinish.data._missionRewards; } }
		public List<ReceivedReward>					VictoryRewards { get { return Wizard.Data.RankMatchFinish.data._victoryRewards; } }
		public void 								Report(bool isWin) { /* noop */ }
		public void 								Destroy() { /* noop */ }
		#endregion

		public JsonData GetFinishResponseData()
		{
			return Wizard.Data.RankMatchFinish.data._responseData;
		}

		public List<UserAchievement> GetUserAchievementList()
		{
			return Wizard.Data.RankMatchFinish.data.achieved_achievement_list;
		}

		public List<UserMission> GetUserMissionList()
		{
			return Wizard.Data.RankMatchFinish.data.achieved_mission_list;
		}

		List<string> GetTotalBpRewardMessages()
		{
			return Wizard.Data.RankMatchFinish.data.totalBpRewardMessages;
		}

		public int GetRankExp()
		{
			// GetAfterRankExp makes the same check, so the before and after values come from one
			// kind of point unless the rank state changes between the two reads.
			return (Wizard.PlayerStaticData.IsMasterRank()) 
				? Wizard.Data.RankMatchFinish.data.master_point
				: Wizard.Data.RankMatchFinish.data.battle_point;
		}

		public int GetAfterRankExp()
		{
			return (Wizard.PlayerStaticData.IsMasterRank()) 
				? Wizard.Data.RankMatchFinish.data.after_master_point
				: Wizard.Data.RankMatchFinish.data.after_battle_point;
		}

		public int GetClassExp()
		{
			return Wizard.Data.RankMatchFinish.data.get_class_chara_experience;
		}

		public int GetWinCount()
		{
			return Wizard.Data.RankMatchFinish.data.successive_win_number;
		}

		public int GetRankExpBonus()
		{
			// In master rank the bonus is 0 whatever successive_win_bonus holds.
			return (Wizard.PlayerStaticData.IsMasterRank())
					? 0
					: Wizard.Data.RankMatchFinish.data.successive_win_bonus;
		}
	}
