/*
 * Reports a practice battle to the server and exposes the result from
 * Wizard.Data.PracticeFinish.data. The constructor creates an empty GameObject carrying a
 * PracticeReportEndAgent, which both runs the network coroutine and holds the finished flag.
 * Report sends the finish request, and the connection callback marks the agent finished, so IsEnd
 * turns true only after the response arrives. Destroy removes that GameObject and with it any
 * request coroutine still running on it.
 */
using System;
using Cute;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard;

public class PracticeResultReporter : IBattleResultReporter
	{
		private List <string> _totalBpRewardMessages = new List<string> ();
		private readonly GameObject m_reportEndAgentObj;
		private readonly PracticeReportEndAgent m_reportEndAgent;

		public PracticeResultReporter()
		{
			// Coroutines need a MonoBehaviour, so this object exists only to host the agent; it
			// must stay alive until the request returns for IsEnd ever to become true.
			m_reportEndAgentObj = new GameObject();
			m_reportEndAgent = m_reportEndAgentObj.AddComponent<PracticeReportEndAgent>();
		}

		#region IBattleResultReporter members
		public bool 								IsEnd { get { return m_reportEndAgent.IsEnd; } }
		public int									RankExp { get { return GetRankExp();} }
		public int									AfterRankExp { get { return GetAfterRankExp(); } }
		public int 									ClassExp { get { return GetClassExp(); } }
		public int 									WinCount { get { return GetWinCount(); } }
		public int 									RankExpBonus { get { return GetRankExpBonus(); } }
		public List<UserAchievement> 				UserAchievement { get { return GetUserAchievementList(); } }
		public List<UserMission> 					UserMission { get { return GetUserMissionList(); } }
		public List<string> 					    TotalBpRewardMessages { get { return _totalBpRewardMessages; } }
		public List<ReceivedReward>					MissionRewards { get { return GetRewardsList(); } }
		public List<ReceivedReward>					VictoryRewards { get { return null; } }
		public void 								Report(bool isWin) {
			// The task takes the result as an integer: true is sent as 1, false as 0.
			var intisWin = (isWin) ? 1 : 0;

			StartFinishPractice( intisWin, () => {
				m_reportEndAgent.Finished();
			});
		}

		#endregion

		public void StartFinishPractice( int is_win, Action callback ) {
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
			NetworkManager nm = Toolbox.NetworkManager;
			PracticeFinishTask task = new PracticeFinishTask();
			// When the default deck is selected, the player's class id plus 90 goes in place of a
			// deck id, so class id 3 is sent as 93; otherwise the selected deck id is used.
			task.SetParameter(
				GameMgr.GetIns().GetDataMgrIns().GetSelectDefDeck() ? GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId() + 90 : GameMgr.GetIns().GetDataMgrIns().GetSelectDeckId(),
				is_win,
				BattleMgrBase.GetIns().BattlePlayer._cumulativeEvolutionCount,
				dataMgr.GetEnemyClassId(),
				GameMgr.GetIns().GetDataMgrIns().m_EnemyAIDeckLevel 
				);
			m_reportEndAgent.StartCoroutine ( nm.Connect( task, (NetworkTask.ResultCode ResultCode) => {
				// The lambda ignores the result code it receives and just calls the callback.
				callback.Call();
			}, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true ) ); 
		}

		public void Destroy()
		{
			GameObject.Destroy(m_reportEndAgentObj);
		}

		public JsonData GetFinishResponseData()
		{
			return Wizard.Data.PracticeFinish.data._responseData;
		}

		public List<UserAchievement> GetUserAchievementList()
		{
			return Wizard.Data.PracticeFinish.data.achieved_achievement_list;
		}

		public List<UserMission> GetUserMissionList()
		{
			return Wizard.Data.PracticeFinish.data.achieved_mission_list;
		}
		
		public List<ReceivedReward> GetRewardsList()
		{
			return Wizard.Data.PracticeFinish.data.Rewards;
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
			return Wizard.Data.PracticeFinish.data.get_class_chara_experience;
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
