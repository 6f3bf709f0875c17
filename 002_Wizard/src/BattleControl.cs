using System;
using System.Collections;
using UnityEngine;
using Wizard.Battle.UI;

/// <summary>
/// The battle scene's driver: runs the current battle every frame and closes it when it ends.
/// </summary>
public class BattleControl : MonoBehaviour
{
	private void Update()
	{
		var battleMgr = BattleMgrBase.GetIns();
		if (battleMgr != null && battleMgr.m_SBattleLoad != null && battleMgr.m_SBattleLoad.isLoadEnd)
		{
			battleMgr.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Closes the battle (its AI, objects and manager; a watched battle's flag too), then calls back.
	/// </summary>
	public IEnumerator BattleEnd(Action callback)
	{
		var battleMgr = BattleMgrBase.GetIns();
		if (battleMgr != null)
		{
			if (battleMgr._EnemyAI != null)
			{
				battleMgr._EnemyAI.StopEnemyAI();
			}
			battleMgr.DisposeBattleGameObj();
		}
		yield return null;
		GameMgr.GetIns().DestroyBattleManagements();
		GameMgr.GetIns().IsWatchBattle = false;
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Closes the battle and goes to another screen.
	/// </summary>
	public void BattleEnd(UIManager.ViewScene nextScene, Action callback = null)
	{
		StartCoroutine(BattleEnd(() =>
		{
			if (callback != null)
			{
				callback();
			}
			UIManager.GetInstance().ChangeViewScene(nextScene);
		}));
	}
}
