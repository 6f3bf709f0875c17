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
		UIManager.GetInstance().CreateTopBar(base.gameObject, Wizard.Data.SystemText.Get((Mode == eMode.DeckEdit) ? "Card_0108" : "Story_0002"), (Mode == eMode.DeckEdit) ? UIManager.ViewScene.DeckList : UIManager.ViewScene.MyPage, false, changeViewSceneParam);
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
			dataMgrIns.m_BattleType = DataMgr.BattleType.PRACTICE;
			UIManager.GetInstance().CreateDeckDialog(classId, true, null, deckSelectEnd.OnSelectDeck, true, null, true, false);
			break;
		case eMode.DeckEdit:
			DeckCardEditUI.CurrentClassType = (CardBasePrm.ClanType)classId;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
			break;
		}
	}
}
