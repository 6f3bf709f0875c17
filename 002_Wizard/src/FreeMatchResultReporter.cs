/*
 * Reports free-match battle results by reading fields of Wizard.Data.FreeMatchFinish.data each
 * time a property is read; no request is sent from here and nothing is cached. Because Report and
 * Destroy are empty and IsEnd returns true, the result screen never waits on this reporter. Class
 * experience, mission rewards, achievements and missions come from the finish data, while every
 * rank-related value and the win count are 0 and VictoryRewards is null.
 */
using System.Collections.Generic;
using LitJson;

public class FreeMatchResultReporter : IBattleResultReporter
	{
		/// <summary>
		/// Kept empty for the reporter's lifetime, so callers get an empty list, not null, from
		/// TotalBpRewardMessages.
		/// </summary>
		private List <string> _totalBpRewardMessages = new List<string> ();

		#region IBattleResultReporter members
		public bool 								IsEnd { get { return true; } }
		public int									RankExp { get { return GetRankExp();} }
		public int									AfterRankExp { get { return GetAfterRankExp(); } }
		public int 									ClassExp { get { return GetClassExp(); } }
		public int 									WinCount { get { return GetWinCount(); } }
		public int 									RankExpBonus { get { return GetRankExpBonus(); } }
		public List<UserAchievement> 				UserAchievement { get { return GetUserAchievementList(); } }
		public List<UserMission> 					UserMission { get { return GetUserMissionList(); } }
		public List<string> 					    TotalBpRewardMessages { get { return _totalBpRewardMessages; } }
		public List<ReceivedReward>					MissionRewards { get { return Wizard.Data.FreeMatchFinish.data._missionRewards; } }
		public List<ReceivedReward>					VictoryRewards { get { return null; } }
		public void 								Report(bool isWin) { /* noop */ }
		public void 								Destroy() { /* noop */ }
		#endregion

		public JsonData GetFinishResponseData()
		{
			return Wizard.Data.FreeMatchFinish.data._responseData;
		}

		public List<UserAchievement> GetUserAchievementList()
		{
			return Wizard.Data.FreeMatchFinish.data.achieved_achievement_list;
		}

		public List<UserMission> GetUserMissionList()
		{
			return Wizard.Data.FreeMatchFinish.data.achieved_mission_list;
		}

		public int GetRankExp()
		{
			return 0;
		}

		public int GetAfterRankExp()
		{
			return 0;
		}

		public int GetClassExp()
		{
			return Wizard.Data.FreeMatchFinish.data.get_class_chara_experience;
		}

		public int GetWinCount()
		{
			return 0;
		}

		public int GetRankExpBonus()
		{
			return 0;
		}
	}
