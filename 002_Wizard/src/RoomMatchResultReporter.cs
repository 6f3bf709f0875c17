/*
 * Reports room-match results from Wizard.Data.RoomMatchFinish.data without any network call. The
 * constructor attaches a RoomMatchReportEndAgent to a new GameObject, and Report marks it finished
 * at once, so IsEnd is false from construction until Report runs and true afterwards.
 * Achievements, missions, mission rewards and the response data come from the finish data, while
 * class experience, rank values and win count are all 0 and VictoryRewards is null.
 */
using Cute;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RoomMatchResultReporter : IBattleResultReporter
	{
		private List <string> _totalBpRewardMessages = new List<string> ();
		private readonly GameObject m_reportEndAgentObj;
	    private readonly RoomMatchReportEndAgent m_reportEndAgent;

		public RoomMatchResultReporter()
		{
			// IsEnd reads this agent's flag; the GameObject is removed again only by Destroy.
			m_reportEndAgentObj = new GameObject();
			m_reportEndAgent = m_reportEndAgentObj.AddComponent<RoomMatchReportEndAgent>();
		}

		#region IBattleResultReporter members
		public bool 								IsEnd { get { return m_reportEndAgent.IsEnd; }}
		public int									RankExp { get { return GetRankExp();} }
		public int									AfterRankExp { get { return GetAfterRankExp(); } }
		public int 									ClassExp { get { return GetClassExp(); } }
		public int 									WinCount { get { return GetWinCount(); } }
		public int 									RankExpBonus { get { return GetRankExpBonus(); } }
		public List<UserAchievement> 				UserAchievement { get { return GetUserAchievementList(); } }
		public List<UserMission> 					UserMission { get { return GetUserMissionList(); } }
		public List<string> 					    TotalBpRewardMessages { get { return _totalBpRewardMessages; } }
		public List<ReceivedReward>					MissionRewards { get { return Wizard.Data.RoomMatchFinish.data._missionRewards; } }
		public List<ReceivedReward>					VictoryRewards { get { return null; } }
		public void 								Report(bool isWin) {
			// isWin is not used; any call finishes the report immediately.
			m_reportEndAgent.Finished();
		}
		public JsonData GetFinishResponseData()
		{
			return Wizard.Data.RoomMatchFinish.data._responseData;
		}

		public List<UserAchievement> GetUserAchievementList()
		{
			return Wizard.Data.RoomMatchFinish.data.achieved_achievement_list;
		}

		public List<UserMission> GetUserMissionList()
		{
			return Wizard.Data.RoomMatchFinish.data.achieved_mission_list;
		}

		public void 								Destroy() {
			GameObject.Destroy(m_reportEndAgentObj);
		}
		#endregion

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
			return 0;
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
