/*
 * Battle screen view. On first start it removes the my-page views and the footer menu. Each time
 * it opens, a coroutine waits for global loading to finish, creates the battle manager and
 * registers this view's BattleControl with GameMgr. On the first open only, it preloads the battle
 * prefabs. It then sets up the enemy AI, asks SBattleLoad to wait, and raises OnEndSetup when that
 * wait ends.
 */
using UnityEngine;
using System.Collections;
using System;
using Cute;

public class BattleUI : UIBase
{
    [SerializeField]
	private SBattleLoad m_SBattleLoad;

	[SerializeField]
	private BattleControl m_BattleControl;

	private GameMgr m_GameMgrIns;

	private bool isFirstLoad = true;

	public event Action OnEndSetup;

	public override void onFirstStart ()
	{
		base.onFirstStart ();
		UIManager.GetInstance ().DestroyView (UIManager.ViewScene.MyPage);
		UIManager.GetInstance ().DestroyView (UIManager.ViewScene.MyPageSub);
		UIManager.GetInstance ().DisposeFooterMenu ();
		UIManager.GetInstance ().AssetBundleLeaveRemove (UIManager.ViewScene.Battle, true);
    }

    protected override void onOpen()
	{
        base.onOpen();

		this.StartCoroutine (WaitForSetUp ());
	}

	IEnumerator WaitForSetUp()
	{
		// Polls once per frame until the global load flag is set; battle setup below depends on
		// that loading being done.
		while (!Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}

		if (m_GameMgrIns == null)
			m_GameMgrIns = GameMgr.GetIns ();

		m_GameMgrIns.CreateBattleMgr ();
		GameMgr.GetIns ().m_BattleCtrlIns = this.m_BattleControl;

		// The flag belongs to this instance, so the prefab preload runs once per component
		// lifetime and later opens skip it.
		if (isFirstLoad) 
		{
			isFirstLoad = false;
			// Yielding on the nested coroutine holds back enemy AI setup until every prefab below
			// has loaded.
			yield return this.StartCoroutine (this.InitBattleBase ());
		}

		// 敵のAIの登録
		BattleMgrBase.GetIns().SetupEnemyAI();


		// Removing the handler before adding it keeps exactly one subscription across repeated
		// opens, so OnEndSetup is raised once for each wait.
		m_SBattleLoad.OnEndWaitCallBack -= HandleEndWait;
		m_SBattleLoad.OnEndWaitCallBack += HandleEndWait;

		m_SBattleLoad.WaitCallBack();
	}

	private void HandleEndWait()
	{
		OnEndSetup.Call();
	}

	IEnumerator InitBattleBase()
	{
		// Each prefab load is awaited before the next one starts, so the loads run one at a time
		// in the listed order.
		yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns ().LoadAync ("Prefab/CardDeco/SkillIcon"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/CardDeco/Name"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/CardDeco/SkillDisc"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/CardDeco/DeathIcon"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/Arrow"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/ArrowEvo"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/ArrowHead"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/AlertDialogue"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/BattleStart"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/BattleResultNew"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/StatusPanelP"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/StatusPanelE"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/DetailPanel"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/TurnPanel"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/Container/BattleSubUI"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/Menu/BattleMenuBG"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/MulliganInfo"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/DrawCardSelectInfo"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/SideLogP"));
        yield return this.StartCoroutine (this.m_GameMgrIns.GetPrefabMgrIns().LoadAync ("Prefab/UI/SideLogE"));
	}
}
