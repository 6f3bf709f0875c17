using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The result dialog of a pack purchase: the opened cards, a page of PAGE_CARD_NUM at a time
/// (a flick or the page buttons turn pages), each opening its card detail when tapped.
/// </summary>
public class GachaResultBuyCardPack : MonoBehaviour
{
	/// <summary>Cards of one pack, shown per page.</summary>
	private const int PAGE_CARD_NUM = 8;

	[SerializeField]
	private GameObject _cardRoot;

	[SerializeField]
	private UILabel _pageLabel;

	[SerializeField]
	private UIButton _prevButton;

	[SerializeField]
	private UIButton _nextButton;

	/// <summary>Card images loaded for the list; the shop releases them when the dialog closes.</summary>
	public List<string> _loadedAssetPathList = new List<string>();

	private List<CardPack> _packList;

	private CardDetailUI _cardDetail;

	private readonly List<GameObject> _cardObjs = new List<GameObject>();

	private int _page = 1;

	public bool IsLoading { get; private set; }

	/// <summary>False while another dialog lies over the result.</summary>
	public bool IsFlickEnable { get; set; }

	public void Init(List<CardPack> packList, CardDetailUI cardDetail)
	{
		_packList = packList;
		_cardDetail = cardDetail;
		IsFlickEnable = true;
		if (_prevButton != null)
		{
			EventDelegate.Set(_prevButton.onClick, delegate
			{
				ChangePage(-1);
			});
		}
		if (_nextButton != null)
		{
			EventDelegate.Set(_nextButton.onClick, delegate
			{
				ChangePage(1);
			});
		}
	}

	private int PageNum
	{
		get { return Mathf.Max(1, (_packList.Count + PAGE_CARD_NUM - 1) / PAGE_CARD_NUM); }
	}

	private void ChangePage(int delta)
	{
		if (!IsFlickEnable || IsLoading)
		{
			return;
		}
		int num = Mathf.Clamp(_page + delta, 1, PageNum);
		if (num != _page)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			StartCoroutine(ViewCardList(num));
		}
	}

	/// <summary>Loads and shows the cards of the given page (from 1).</summary>
	public IEnumerator ViewCardList(int page)
	{
		IsLoading = true;
		_page = page;
		for (int i = 0; i < _cardObjs.Count; i++)
		{
			Object.Destroy(_cardObjs[i]);
		}
		_cardObjs.Clear();
		Cute.ResourcesManager resourcesManager = Toolbox.ResourcesManager;
		int start = (page - 1) * PAGE_CARD_NUM;
		int end = Mathf.Min(start + PAGE_CARD_NUM, _packList.Count);
		List<string> list = new List<string>();
		for (int j = start; j < end; j++)
		{
			string assetTypePath = resourcesManager.GetAssetTypePath(_packList[j].card_id.ToString(), Cute.ResourcesManager.AssetLoadPathType.UnitHeader);
			if (!_loadedAssetPathList.Contains(assetTypePath))
			{
				list.Add(assetTypePath);
			}
		}
		_loadedAssetPathList.AddRange(list);
		yield return StartCoroutine(resourcesManager.LoadAssetGroupAsync(list));
		GameObject parent = (_cardRoot != null) ? _cardRoot : base.gameObject;
		List<string> cardLabels = new List<string>();
		for (int k = start; k < end; k++)
		{
			CardPack cardPack = _packList[k];
			CardMaster.CardParameter cardParameterFromId = CardMaster.GetInstance().GetCardParameterFromId(cardPack.card_id);
			GameObject gameObject = new GameObject("ResultCard_" + (k - start));
			gameObject.transform.parent = parent.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.AddComponent<CharIdx>().SetCardId(cardPack.card_id);
			string text = (cardParameterFromId != null) ? cardParameterFromId.CardName : cardPack.card_id.ToString();
			gameObject.AddComponent<UILabel>().text = text;
			GameObject card = gameObject;
			UIEventListener.Get(gameObject).onClick = delegate
			{
				if (_cardDetail != null && IsFlickEnable)
				{
					_cardDetail.OnPushCardDetailOn(card);
				}
			};
			_cardObjs.Add(gameObject);
			cardLabels.Add(text + "(" + cardPack.rarity + ")");
		}
		if (_pageLabel != null)
		{
			_pageLabel.text = page + "/" + PageNum;
		}
		Debug.Log("[PackResult] page " + page + "/" + PageNum + ": " + string.Join(", ", cardLabels.ToArray()));
		IsLoading = false;
	}
}
