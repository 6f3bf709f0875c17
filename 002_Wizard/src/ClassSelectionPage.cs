using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.DeckCardEdit;

/// <summary>
/// The class choice (UIManager.ViewScene.ClassSelectionPage), used by the story (to pick whose
/// story to play), practice and deck creation (to pick the new deck's class), as Mode says. Each
/// class is a button named Class_(class id); classes in UsedClassIdList are greyed out.
/// </summary>
public class ClassSelectionPage : UIBase
{
	public enum eMode
	{
		StorySelect = 0,
		PracticeSelect = 1,
		DeckEdit = 2
	}

	private const int CLASS_NUM = 7;

	/// <summary>What the chosen class is for; set before the scene is opened.</summary>
	public static eMode Mode = eMode.StorySelect;

	/// <summary>Classes that cannot be chosen now (convention decks already made).</summary>
	public static List<int> UsedClassIdList = new List<int>();

	[SerializeField]
	private GameObject _classRoot;

	private readonly List<GameObject> _classButtons = new List<GameObject>();

	public override void onFirstStart()
	{
		IsShowFooterMenu = true;
		UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
		changeViewSceneParam.MyPageMenuIndex = ((Mode == eMode.DeckEdit) ? 4 : 1);
		UIManager.GetInstance().CreateTopBar(base.gameObject, Wizard.Data.SystemText.Get((Mode == eMode.DeckEdit) ? "Card_0108" : ((Mode == eMode.PracticeSelect) ? "Story_0017" : "Story_0002")), (Mode == eMode.DeckEdit) ? UIManager.ViewScene.DeckList : UIManager.ViewScene.MyPage, false, changeViewSceneParam);
		DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
		for (int i = 1; i <= CLASS_NUM; i++)
		{
			GameObject gameObject = new GameObject("Class_" + i);
			gameObject.transform.parent = ((_classRoot != null) ? _classRoot.transform : base.transform);
			gameObject.transform.localPosition = new Vector3(-450f + 150f * (i - 1), 0f, 0f);
			gameObject.transform.localScale = Vector3.one;
			gameObject.AddComponent<UILabel>().text = dataMgrIns.GetClanNameByKey(i);
			int classId = i;
			EventDelegate.Set(gameObject.AddComponent<UIButton>().onClick, delegate
			{
				OnSelectClass(classId);
			});
			_classButtons.Add(gameObject);
		}
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		base.onOpen();
		for (int i = 0; i < _classButtons.Count; i++)
		{
			UIManager.SetObjectToGrey(_classButtons[i], UsedClassIdList.Contains(i + 1));
		}
		Debug.Log("[ClassSelection] " + Mode);
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	private void OnSelectClass(int classId)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
		DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
		switch (Mode)
		{
		case eMode.StorySelect:
			dataMgrIns.SelectedClassCharID = classId;
			dataMgrIns.m_BattleType = DataMgr.BattleType.QUEST;
			AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Story;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect);
			break;
		case eMode.PracticeSelect:
			StartPractice(classId);
			break;
		case eMode.DeckEdit:
			DeckCardEditUI.CurrentClassType = (CardBasePrm.ClanType)classId;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
			break;
		}
	}

	/// <summary>
	/// The practice opponent: the chosen class's leader with its AI deck at the first practice
	/// level not yet cleared (the last when all are), then the battle (the player's deck was chosen
	/// before this page).
	/// </summary>
	private static void StartPractice(int classId)
	{
		DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
		dataMgrIns.m_BattleType = DataMgr.BattleType.PRACTICE;
		List<PracticeData> levels = (Wizard.Data.PracticeDataMgr != null) ? Wizard.Data.PracticeDataMgr.GetClassDataList(classId) : new List<PracticeData>();
		PracticeData practice = levels.Find((PracticeData p) => !p.IsClear) ?? ((levels.Count > 0) ? levels[levels.Count - 1] : null);
		int level = (practice != null) ? practice.Difficulty : 1;
		dataMgrIns.SetEnemyCharaId(dataMgrIns.GetCharaPrmByClassId(classId).chara_id);
		dataMgrIns.SetCurrentEnemyDeckDataFromAIDeck(classId, level, level, 0);
		dataMgrIns.SetEnemySleeveId(DeckData.DEFAULT_SLEEVE_ID);
		dataMgrIns.LoadEnemyClassData();
		// A battle on this device, whose manager the battle scene makes anew.
		GameMgr.GetIns().IsNetworkBattle = false;
		GameMgr.GetIns().IsWatchBattle = false;
		GameMgr.GetIns().IsReplayBattle = false;
		GameMgr.GetIns().DestroyBattleManagements();
		UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
		changeViewSceneParam.IsShow_CardIntroduction = true;
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, changeViewSceneParam);
	}
}
