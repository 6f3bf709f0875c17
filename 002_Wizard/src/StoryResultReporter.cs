/*
 * Sends the quest-finish request after a story battle and exposes the outcome from
 * Wizard.Data.QuestFinish.data. A StoryReportEndAgent on an empty GameObject, created in the
 * constructor, runs the request coroutine and carries the flag that IsEnd reads. Report starts the
 * request and marks the agent finished in the connection callback, so IsEnd becomes true only
 * after the response. Before sending, the request also sets AreaSelectUI._selectStoryType from the
 * quest outcome. Destroy removes the GameObject, which also stops a request still in flight.
 */
using System;
using Cute;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard;

public class StoryResultReporter : IBattleResultReporter
	{
		private List <string> _totalBpRewardMessages = new List<string> ();
		private readonly GameObject m_reportEndAgentObj;
		private readonly StoryReportEndAgent m_reportEndAgent;

		public StoryResultReporter()
		{
			// The GameObject exists only to host the agent, since StartCoroutine needs a
			// MonoBehaviour.
			m_reportEndAgentObj = new GameObject();
			m_reportEndAgent = m_reportEndAgentObj.AddComponent<StoryReportEndAgent>();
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
			// isWin is not passed on; the outcome sent comes from the battle manager's
			// isQuestSuccessful instead.
			StartFinishQuest(() => {
				m_reportEndAgent.Finished();
			});
		}

		#endregion

		public void StartFinishQuest( Action callback ) {
			NetworkManager nm = Toolbox.NetworkManager;
			QuestFinishTask task = new QuestFinishTask();    
			int qid = AreaSelectUI.SELECT_QUEST_ID;
			int ch = AreaSelectUI.SELECT_CHAPTER;
			BattleMgrBase battleMgr = BattleMgrBase.GetIns();
			// Falls back to 1 when no battle manager exists, so a missing manager is reported as a
			// success.
			int aberrationPhase = battleMgr != null ? battleMgr.isQuestSuccessful : 1;	// 1はクエスト成功
			// Convert.ToBoolean treats any nonzero value as true: 1 selects AfterBattle and 0
			// selects BeforeBattle, and this static choice is made before the request goes out.
			if(System.Convert.ToBoolean(aberrationPhase)){
				AreaSelectUI._selectStoryType = AreaSelectUI.StoryType.AfterBattle;
			}else{
				AreaSelectUI._selectStoryType = AreaSelectUI.StoryType.BeforeBattle;
			}
			// Also guarded against a missing battle manager, sending 0 evolutions in that case.
			int cumulativeEvolutionCount = battleMgr != null ? battleMgr.BattlePlayer._cumulativeEvolutionCount : 0;
			// An empty or default deck sends the player's class id plus 90 instead of a deck id,
			// so class id 2 becomes 92.
			task.SetParameter( qid, ch, aberrationPhase, cumulativeEvolutionCount,
			                  ( GameMgr.GetIns().GetDataMgrIns().IsSelectEmptyDeck() || GameMgr.GetIns().GetDataMgrIns().GetSelectDefDeck() ) ? GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId() + 90 : GameMgr.GetIns().GetDataMgrIns().GetSelectDeckId()
			                  );
			m_reportEndAgent.StartCoroutine ( nm.Connect( task, (NetworkTask.ResultCode ResultCode) => {
				// The result code is ignored; only the callback, here marking the agent finished,
				// runs.
				callback.Call();
			}, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true ) );
		}
		

		public void Destroy()
		{
			GameObject.Destroy(m_reportEndAgentObj);
		}

		public JsonData GetFinishResponseData()
		{
			return Wizard.Data.QuestFinish.data._responseData;
		}

		public List<UserAchievement> GetUserAchievementList()
		{
			return Wizard.Data.QuestFinish.data.achieved_achievement_list;
		}

		public List<UserMission> GetUserMissionList()
		{
			return Wizard.Data.QuestFinish.data.achieved_mission_list;
		}
		
		public List<ReceivedReward> GetRewardsList()
		{
			return Wizard.Data.QuestFinish.data.Rewards;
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
			return Wizard.Data.QuestFinish.data.get_class_chara_experience;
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
