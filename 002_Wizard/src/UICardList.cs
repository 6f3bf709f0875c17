using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The list of a deck's cards (deck view of the deck choice, two pick, rooms, build decks): one
/// row per kind of card with its count, the deck name and class, and the card count against the
/// deck size. A row opens the card detail; the share button asks the server for the deck code.
/// </summary>
public class UICardList : MonoBehaviour
{
	[SerializeField]
	private UILabel _deckNameLabel;

	[SerializeField]
	private UILabel _cardNumLabel;

	[SerializeField]
	private UILabel _clanLabel;

	[SerializeField]
	private GameObject _scrollRoot;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UIButton _closeButton;

	[SerializeField]
	private UIButton _shareButton;

	/// <summary>False while the caller is still loading the card images.</summary>
	[NonSerialized]
	public bool _loadingEnd = true;

	private readonly List<int> _cardIdList = new List<int>();

	private readonly Dictionary<int, GameObject> _rows = new Dictionary<int, GameObject>();

	private CardDetailUI _cardDetail;

	private Action _onClose;

	private Action<int> _onSelectCard;

	private CardBasePrm.ClanType? _clan;

	private int _maxCardNum = 40;

	/// <summary>The kind of deck the deck code is made for.</summary>
	public GenerateDeckCodeTask.SubmitDeckType SubmitDeckType { get; set; }

	/// <summary>
	/// Puts the list under parent. onSelectCard runs with a tapped card (the card detail opens when
	/// null); onClose when the list is closed. The card detail is already on detailLayerName. isMyPage shows
	/// the share button.
	/// </summary>
	public void Init(GameObject parent, CardDetailUI cardDetail, Action<int> onSelectCard, Action onClose, string detailLayerName, bool isMyPage, CardBasePrm.ClanType? clan = null, int maxCardNum = 40)
	{
		base.transform.parent = parent.transform;
		base.transform.localPosition = Vector3.zero;
		base.transform.localScale = Vector3.one;
		_cardDetail = cardDetail;
		_onSelectCard = onSelectCard;
		_onClose = onClose;
		_clan = clan;
		_maxCardNum = maxCardNum;
		if (_closeButton != null)
		{
			EventDelegate.Set(_closeButton.onClick, OnClickClose);
		}
		if (_shareButton != null)
		{
			EventDelegate.Set(_shareButton.onClick, OnClickShare);
		}
		SetShareButtonUse(isMyPage);
		UpdateLabels();
	}

	public void SetActive(bool isActive)
	{
		base.gameObject.SetActive(isActive);
		if (isActive)
		{
			Debug.Log("[CardList] " + ((_deckNameLabel != null) ? _deckNameLabel.text : string.Empty) + " " + getCardNum() + "/" + _maxCardNum + ": " + string.Join(",", _cardIdList.Select(i => i.ToString()).ToArray()));
		}
	}

	public void SetDeckName(string deckName)
	{
		if (_deckNameLabel != null)
		{
			_deckNameLabel.text = deckName ?? string.Empty;
		}
	}

	public void SetClan(CardBasePrm.ClanType clan)
	{
		_clan = clan;
		UpdateLabels();
	}

	public void SetMaxCardNum(int maxCardNum)
	{
		_maxCardNum = maxCardNum;
		UpdateLabels();
	}

	public void SetShareButtonUse(bool isUse)
	{
		if (_shareButton != null)
		{
			_shareButton.gameObject.SetActive(isUse);
		}
	}

	/// <summary>Asset paths of the images of the given cards, for the caller to load first.</summary>
	public List<string> GetLoadFileList(List<int> cardIdList)
	{
		Cute.ResourcesManager resourcesManager = Toolbox.ResourcesManager;
		return (from id in cardIdList.Distinct()
			select resourcesManager.GetAssetTypePath(id.ToString(), Cute.ResourcesManager.AssetLoadPathType.UnitHeader)).ToList();
	}

	/// <summary>Adds one copy of a card; a card already listed has its count raised.</summary>
	public void addScrollItem(int cardId)
	{
		_cardIdList.Add(cardId);
		GameObject value;
		if (!_rows.TryGetValue(cardId, out value))
		{
			value = new GameObject("Card_" + cardId);
			value.transform.parent = ((_scrollRoot != null) ? _scrollRoot.transform : base.transform);
			value.transform.localScale = Vector3.one;
			value.AddComponent<UILabel>();
			value.AddComponent<CharIdx>().SetCardId(cardId);
			int id = cardId;
			GameObject row = value;
			UIEventListener.Get(value).onClick = delegate
			{
				OnClickCard(id, row);
			};
			_rows.Add(cardId, value);
		}
		CardMaster.CardParameter cardParameterFromId = CardMaster.GetInstance().GetCardParameterFromId(cardId);
		string text = (cardParameterFromId != null) ? cardParameterFromId.CardName : cardId.ToString();
		value.GetComponent<UILabel>().text = text + " ×" + _cardIdList.Count(i => i == cardId);
		UpdateLabels();
	}

	public int getCardNum()
	{
		return _cardIdList.Count;
	}

	public void RemoveData()
	{
		foreach (GameObject value in _rows.Values)
		{
			UnityEngine.Object.Destroy(value);
		}
		_rows.Clear();
		_cardIdList.Clear();
		UpdateLabels();
	}

	public void ResetScroll()
	{
		if (_scrollView != null)
		{
			_scrollView.ResetPosition();
		}
	}

	private void UpdateLabels()
	{
		if (_cardNumLabel != null)
		{
			_cardNumLabel.text = getCardNum() + "/" + _maxCardNum;
		}
		if (_clanLabel != null)
		{
			_clanLabel.text = _clan.HasValue ? GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey((int)_clan.Value) : string.Empty;
		}
	}

	private void OnClickCard(int cardId, GameObject row)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		if (_onSelectCard != null)
		{
			_onSelectCard(cardId);
			return;
		}
		if (_cardDetail != null)
		{
			_cardDetail.OnPushCardDetailOn(row);
		}
	}

	private void OnClickClose()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
		if (_onClose != null)
		{
			_onClose();
		}
		else
		{
			SetActive(false);
		}
	}

	/// <summary>Asks the server for the deck code of the listed cards and shows it.</summary>
	private void OnClickShare()
	{
		if (getCardNum() == 0)
		{
			return;
		}
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		UIManager.GetInstance().createInSceneCenterLoading();
		GenerateDeckCodeTask generateDeckCodeTask = new GenerateDeckCodeTask();
		generateDeckCodeTask.SetParameter(_clan.HasValue ? ((int)_clan.Value) : 0, SubmitDeckType, _cardIdList.ToArray());
		StartCoroutine(Toolbox.NetworkManager.Connect(generateDeckCodeTask, OnGenerateDeckCode, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode));
	}

	private void OnGenerateDeckCode(NetworkTask.ResultCode error)
	{
		UIManager.GetInstance().closeInSceneCenterLoading();
		string deckCode = Wizard.Data.GenerateDeckCode.deck_code;
		Debug.Log("[DeckCode] " + deckCode);
		DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
		dialogBase.SetSize(DialogBase.Size.S);
		dialogBase.SetTitleLabel(Wizard.Data.SystemText.Get("Card_0120"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
		dialogBase.SetText(Wizard.Data.SystemText.Get("Card_0128", deckCode));
		dialogBase.SetButtonText(Wizard.Data.SystemText.Get("Card_0133"), Wizard.Data.SystemText.Get("Common_0008"));
		dialogBase.onPushButton1 = delegate
		{
			NativePluginWrapper.SetStringToClipboard(deckCode);
			UIManager.GetInstance().CreateConfirmationDialog(Wizard.Data.SystemText.Get("Card_0132", deckCode));
		};
	}
}
