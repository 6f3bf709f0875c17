using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the battle scene for the current battle manager: its objects and both sides. When done,
/// it says so (OnEndWaitCallBack, isLoadEnd) and a battle on this device starts at once; a network
/// battle starts when its connection is ready (StartBattleScene).
/// </summary>
public class SBattleLoad : MonoBehaviour
{
	/// <summary>
	/// The leader's life icon the class figures copy.
	/// </summary>
	public GameObject LifePoolIcon;

	/// <summary>The list of the battle's effects.</summary>
	private const string BATTLE_EFFECT_LIST = "Json/EffectBattleData";

	public event Action OnEndWaitCallBack;

	public bool isLoadEnd { get; private set; }

	/// <summary>
	/// Loads the battle in the next frames.
	/// </summary>
	public void WaitCallBack()
	{
		isLoadEnd = false;
		StartCoroutine(Load());
	}

	private IEnumerator Load()
	{
		while (BattleMgrBase.GetIns() == null)
		{
			yield return null;
		}
		// The battle's pooled effects (class appearance, attacks, damage, buff marks...).
		bool isEffectLoaded = false;
		GameMgr.GetIns().GetEffectMgrIns().InitCommonEffect(BATTLE_EFFECT_LIST, true, false, true, () => isEffectLoaded = true);
		while (!isEffectLoaded)
		{
			yield return null;
		}
		var battleMgr = BattleMgrBase.GetIns();
		battleMgr.m_SBattleLoad = this;
		battleMgr.LoadBattleScene(transform);
		yield return null;
		isLoadEnd = true;
		if (OnEndWaitCallBack != null)
		{
			OnEndWaitCallBack();
		}
		if (!GameMgr.GetIns().IsNetworkBattle)
		{
			StartBattleScene();
		}
	}

	/// <summary>
	/// Starts the battle's phases (loading, opening, mulligan...).
	/// </summary>
	public void StartBattleScene()
	{
		BattleMgrBase.GetIns().StartBattleScene();
	}
}
