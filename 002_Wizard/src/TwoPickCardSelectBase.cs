using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// The card picks of a two pick draft: each turn two pairs of cards are offered (CardPairLeft
/// and CardPairRight under this object, each a button); the chosen pair is sent (ConnectTask),
/// its cards join the deck list, and the next pairs follow until the deck is complete.
/// </summary>
public abstract class TwoPickCardSelectBase : MonoBehaviour
{
	public enum PICK_SIDE
	{
		LEFT = 0,
		RIGHT = 1,
	}

	/// <summary>The draft's deck is complete at this many cards.</summary>
	public const int DECK_CARD_MAX = 30;

	private static readonly string[] PAIR_OBJECT_NAMES = { "CardPairLeft", "CardPairRight" };
	private const string TITLE_OBJECT_NAME = "TitleObj";

	private GameObject[] _pairObjects;
	private UILabel[] _pairLabels;
	private GameObject _titleObject;
	private CandidateCard[] _shownPairs = new CandidateCard[2];
	private bool _isConnecting;

	/// <summary>The deck list the picked cards are shown in.</summary>
	public UICardList UiCardList { get; set; }

	public CardDetailUI UiCardDetail { get; set; }

	/// <summary>The pairs can be picked (watchers only look).</summary>
	public bool IsButtonEnable { get; set; }

	public bool IsTitleEnable { get; set; }

	/// <summary>The first pairs of this draft are shown.</summary>
	public bool IsFirstCardDisp { get; private set; }

	protected virtual void Awake()
	{
		IsButtonEnable = true;
		IsTitleEnable = true;
		_pairObjects = new GameObject[PAIR_OBJECT_NAMES.Length];
		_pairLabels = new UILabel[PAIR_OBJECT_NAMES.Length];
		for (int i = 0; i < PAIR_OBJECT_NAMES.Length; i++)
		{
			var side = (PICK_SIDE)i;
			GameObject pair = FindOrCreateChild(PAIR_OBJECT_NAMES[i]);
			UIButton button = pair.GetComponent<UIButton>() ?? pair.AddComponent<UIButton>();
			button.onClick.Clear();
			button.onClick.Add(new EventDelegate(() => OnClickPair(side)));
			_pairLabels[i] = pair.GetComponent<UILabel>() ?? pair.AddComponent<UILabel>();
			_pairObjects[i] = pair;
		}
		_titleObject = FindOrCreateChild(TITLE_OBJECT_NAME);
	}

	private GameObject FindOrCreateChild(string name)
	{
		Transform child = transform.Find(name);
		if (child != null)
		{
			return child.gameObject;
		}
		var obj = new GameObject(name);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	/// <summary>Shows the deck so far and the turn's pairs.</summary>
	public void Init()
	{
		_isConnecting = false;
		_titleObject.SetActive(IsTitleEnable);
		if (UiCardList != null)
		{
			UiCardList.SetClan(GetSelectedClassId());
		}
		SetUiCardList();
		ShowCandidates();
	}

	/// <summary>The deck list shows the draft's deck so far.</summary>
	public void SetUiCardList()
	{
		if (UiCardList == null)
		{
			return;
		}
		UiCardList.RemoveData();
		Deck deck = GetDeckInfo();
		if (deck == null)
		{
			return;
		}
		foreach (int cardId in deck.cardIds)
		{
			UiCardList.addScrollItem(cardId);
		}
	}

	/// <summary>Empties the deck list.</summary>
	public void RemoveData()
	{
		if (UiCardList != null)
		{
			UiCardList.RemoveData();
		}
	}

	/// <summary>Shows the first two offered pairs (the turn's), or nothing when none is offered.</summary>
	private void ShowCandidates()
	{
		CandidateCardInfo info = GetCardInfo();
		List<CandidateCard> candidates = info != null && info.candidateCards != null ? info.candidateCards : new List<CandidateCard>();
		for (int i = 0; i < _pairObjects.Length; i++)
		{
			CandidateCard pair = i < candidates.Count ? candidates[i] : null;
			_shownPairs[i] = pair;
			_pairObjects[i].SetActive(pair != null);
			if (pair != null)
			{
				_pairLabels[i].text = CardMaster.GetInstance().GetCardParameterFromId(pair.cardId1).CardName + " / " + CardMaster.GetInstance().GetCardParameterFromId(pair.cardId2).CardName;
			}
		}
		if (candidates.Count > 0)
		{
			IsFirstCardDisp = true;
		}
	}

	private void OnClickPair(PICK_SIDE side)
	{
		CandidateCard pair = _shownPairs[(int)side];
		if (!IsButtonEnable || _isConnecting || pair == null)
		{
			return;
		}
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		_isConnecting = true;
		ConnectTask(pair.cardSetId);
	}

	/// <summary>
	/// The pick was accepted (ConnectTask's message): the deck list follows the deck, and the
	/// draft goes on or ends.
	/// </summary>
	private void returnPost()
	{
		_isConnecting = false;
		SetUiCardList();
		Deck deck = GetDeckInfo();
		if (deck != null && (deck.isSelectCompleted || deck.cardIds.Length >= DECK_CARD_MAX))
		{
			foreach (GameObject pair in _pairObjects)
			{
				pair.SetActive(false);
			}
			CardSelectEndAction();
			return;
		}
		ShowCandidates();
	}

	/// <summary>
	/// A watched player picked a side; the draft's data already holds the pick, so the view moves
	/// on as after an own pick.
	/// </summary>
	public void NextCardSelect(PICK_SIDE inPickSide)
	{
		Wizard.LocalLog.AccumulateLastTraceLog("TwoPick watched pick " + inPickSide);
		returnPost();
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>The class the deck is drafted for.</summary>
	protected abstract CardBasePrm.ClanType GetSelectedClassId();

	protected abstract int GetSelectedSkinId();

	protected abstract Deck GetDeckInfo();

	protected abstract CandidateCardInfo GetCardInfo();

	/// <summary>Runs once the deck is complete.</summary>
	protected abstract void CardSelectEndAction();

	/// <summary>Sends the chosen pair; "returnPost" is sent to this object once it is accepted.</summary>
	protected abstract void ConnectTask(int selectedCardId);
}
