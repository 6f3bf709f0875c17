using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.DeckCardEdit;

/// <summary>
/// The list of the player's decks. Inside a deck dialog (UIManager.CreateDeckDialog) a tap on a
/// deck reports it through OnSelectDeck. As the deck list screen (UIManager.ViewScene.DeckList)
/// a tap opens the deck in the deck editor, and the create button opens the deck creation menu.
/// Each deck is a button named Deck_(deck id); default decks DefaultDeck_(deck id).
/// </summary>
public class DeckListMenuUI : UIBase
{
	/// <summary>How a deck looks in the list: an extra text and whether it can be chosen.</summary>
	public class DeckFrameCustomise
	{
		public string _text;

		public Color _textColor = Color.white;

		public bool _notSelect;

		public void SetText(string text, Color color)
		{
			_text = text;
			_textColor = color;
		}
	}

	[SerializeField]
	private GameObject _deckRoot;

	[SerializeField]
	private UIButton CreateDeckButton;

	[SerializeField]
	private UILabel _emptyLabel;

	/// <summary>Only decks of this class are listed; 0 lists all.</summary>
	public int ActiveClassID { get; set; }

	public Func<DeckData, DeckFrameCustomise> DeckDisplayCustomise { get; set; }

	/// <summary>Whether decks that are not complete can be chosen.</summary>
	public bool IsActiveIncompleteDeck { get; set; }

	public bool IsDisplayCurrentChara { get; set; }

	public event Action<DeckData> OnSelectDeck;

	private readonly Dictionary<GameObject, DeckData> _deckButtons = new Dictionary<GameObject, DeckData>();

	private bool _isScene;

	public override void onFirstStart()
	{
		_isScene = UIManager.GetInstance().GetUIBase(UIManager.ViewScene.DeckList) == this;
		if (_isScene)
		{
			IsShowFooterMenu = true;
			IsActiveIncompleteDeck = true;
			UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
			changeViewSceneParam.MyPageMenuIndex = 4;
			UIManager.GetInstance().CreateTopBar(base.gameObject, Wizard.Data.SystemText.Get("Card_0001"), UIManager.ViewScene.MyPage, true, changeViewSceneParam);
		}
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		base.onOpen();
		if (!_isScene)
		{
			return;
		}
		Load(delegate
		{
			SetupDeckList(true, false, false);
			UIManager.GetInstance().OnReadyViewScene(true);
		});
	}

	/// <summary>Fetches the player's decks from the server, then runs onLoaded.</summary>
	public void Load(Action onLoaded)
	{
		DeckInfoTask deckInfoTask = new DeckInfoTask();
		deckInfoTask.SetParameter(0);
		UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(deckInfoTask, delegate
		{
			if (this != null && onLoaded != null)
			{
				onLoaded();
			}
		}));
	}

	/// <summary>
	/// Lists the decks: the player's own, then the default decks when asked. isVisibleCreateNew
	/// shows the create button.
	/// </summary>
	public void SetupDeckList(bool isVisibleCreateNew, bool isVisibleDefaultDeck, bool isConvention)
	{
		foreach (GameObject key in _deckButtons.Keys)
		{
			UnityEngine.Object.Destroy(key);
		}
		_deckButtons.Clear();
		DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
		List<DeckData> list = new List<DeckData>();
		for (int i = 0; i < dataMgrIns.GetCustomDeckNum(isConvention); i++)
		{
			DeckData customDeck_UsingOffset = dataMgrIns.GetCustomDeck_UsingOffset(i, isConvention);
			if (customDeck_UsingOffset != null && !customDeck_UsingOffset.IsNoCard())
			{
				list.Add(customDeck_UsingOffset);
			}
		}
		if (isVisibleDefaultDeck)
		{
			list.AddRange(dataMgrIns.m_DefaultDeckDataDict.Values);
		}
		List<string> deckLabels = new List<string>();
		foreach (DeckData item in list)
		{
			if (ActiveClassID != 0 && item.GetDeckClassID() != ActiveClassID)
			{
				continue;
			}
			AddDeckButton(item);
			deckLabels.Add(item.GetDeckID() + ":" + item.GetDeckName() + "(" + item.GetCardIdList().Count + ")");
		}
		if (CreateDeckButton != null)
		{
			CreateDeckButton.gameObject.SetActive(isVisibleCreateNew);
			EventDelegate.Set(CreateDeckButton.onClick, OnClickCreateDeck);
		}
		if (_emptyLabel != null)
		{
			_emptyLabel.gameObject.SetActive(_deckButtons.Count == 0);
		}
		RefreshDeckSelectable();
		Debug.Log("[DeckList] " + string.Join(", ", deckLabels.ToArray()));
	}

	private void AddDeckButton(DeckData deck)
	{
		GameObject gameObject = new GameObject((deck.IsDefaultDeck() ? "DefaultDeck_" : "Deck_") + deck.GetDeckID());
		gameObject.transform.parent = ((_deckRoot != null) ? _deckRoot.transform : base.transform);
		gameObject.transform.localPosition = new Vector3(0f, -100f * _deckButtons.Count, 0f);
		gameObject.transform.localScale = Vector3.one;
		gameObject.AddComponent<UILabel>().text = deck.GetDeckName();
		UIButton uIButton = gameObject.AddComponent<UIButton>();
		EventDelegate.Set(uIButton.onClick, delegate
		{
			OnClickDeck(deck);
		});
		_deckButtons.Add(gameObject, deck);
	}

	/// <summary>Greys the decks that cannot be chosen now (incomplete, or refused by the customiser).</summary>
	public void RefreshDeckSelectable()
	{
		foreach (KeyValuePair<GameObject, DeckData> deckButton in _deckButtons)
		{
			DeckFrameCustomise deckFrameCustomise = (DeckDisplayCustomise != null) ? DeckDisplayCustomise(deckButton.Value) : null;
			UILabel component = deckButton.Key.GetComponent<UILabel>();
			component.text = deckButton.Value.GetDeckName();
			if (deckFrameCustomise != null && !string.IsNullOrEmpty(deckFrameCustomise._text))
			{
				component.text = component.text + " " + deckFrameCustomise._text;
			}
			bool flag = IsSelectable(deckButton.Value, deckFrameCustomise);
			deckButton.Key.GetComponent<UIButton>().isEnabled = flag;
		}
	}

	private bool IsSelectable(DeckData deck, DeckFrameCustomise customise)
	{
		if (customise != null && customise._notSelect)
		{
			return false;
		}
		if (!IsActiveIncompleteDeck && !deck.GetDeckIsComplete())
		{
			return false;
		}
		return true;
	}

	private void OnClickDeck(DeckData deck)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		if (OnSelectDeck != null)
		{
			OnSelectDeck(deck);
		}
		if (_isScene)
		{
			DeckCardEditUI.CurrentDeckId = deck.GetDeckID();
			DeckCardEditUI.CurrentDeckName = deck.GetDeckName();
			DeckCardEditUI.CurrentClassType = (CardBasePrm.ClanType)deck.GetDeckClassID();
			DeckCardEditUI.CopySrcDeckData = null;
			DeckCardEditUI.IsCreateAuto = false;
			DeckCardEditUI.IsCreatedByBuilder = false;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
		}
	}

	/// <summary>A new deck: the editor stores it in the first empty slot.</summary>
	private void OnClickCreateDeck()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DeckCardEditUI.CurrentDeckId = 0;
		DeckCardEditUI.CopySrcDeckData = null;
		DeckCardEditUI.IsCreateAuto = false;
		DeckCardEditUI.IsCreatedByBuilder = false;
		UIManager.GetInstance().ShowDeckCreateMenu();
	}
}
