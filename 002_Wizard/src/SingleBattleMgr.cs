using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.BattleMgr;

/// <summary>
/// A battle against the enemy AI on this device (practice, story): both sides come from the data
/// manager's current decks and classes.
/// </summary>
public class SingleBattleMgr : BattleMgrBase
{
	public SingleBattleMgr(IBattleMgrContentsCreator contentsCreator)
		: base(contentsCreator)
	{
	}

	/// <summary>
	/// The battle as the data manager describes it: the chosen deck and class against the enemy's.
	/// </summary>
	protected override BattleSetupInfo CreateSetupInfo()
	{
		var dataMgr = GameMgr.GetIns().GetDataMgrIns();
		var info = new BattleSetupInfo();
		info.PlayerClassId = dataMgr.GetPlayerClassId();
		info.PlayerCharaId = dataMgr.GetPlayerCharaId();
		info.PlayerDeck = new List<int>(dataMgr.GetCurrentDeckData());
		info.EnemyClassId = dataMgr.GetEnemyClassId();
		info.EnemyCharaId = dataMgr.GetEnemyCharaId();
		info.EnemyDeck = new List<int>(dataMgr.GetCurrentEnemyDeckData());
		if (dataMgr.m_EnemyAIMaxLife > 0)
		{
			info.EnemyMaxLife = dataMgr.m_EnemyAIMaxLife;
		}
		info.IsPlayerFirst = StableRandom(2) == 0;
		return info;
	}

	/// <summary>
	/// The enemy's AI for the enemy's class at the AI levels the data manager holds (the practice
	/// opponent's or the quest's). Without AI data for the enemy's deck the enemy ends its turns.
	/// </summary>
	public override void SetupEnemyAI()
	{
		var dataMgr = GameMgr.GetIns().GetDataMgrIns();
		int classId = dataMgr.GetEnemyClassId();
		var fileNames = Data.Master == null ? null : Data.Master.AIDeckFileNameList;
		string deckName = fileNames == null ? string.Empty : fileNames.GetFileName(classId, dataMgr.m_EnemyAIDeckLevel);
		var ai = new EnemyAI();
		if (!ai.SetUpBattleState(classId, (AI_LOGIC_LV)dataMgr.m_EnemyAILogicLevel, deckName, deckName, string.Empty))
		{
			WriteLog("No AI data for the enemy's deck " + deckName + ": the enemy ends its turns");
			return;
		}
		ai.InitOnGame(BattleEnemy, BattlePlayer);
		_EnemyAI = ai;
	}
}
