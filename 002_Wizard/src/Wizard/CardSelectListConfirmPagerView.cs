namespace Wizard
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// The paged list of chosen cards inside a confirmation dialog (the cards to break down): one
	/// card object per card id with its count, PAGE_CARD_NUM cards to a page, turned by the previous
	/// and next buttons. Tapping a card opens it in the card detail view.
	/// </summary>
	public class CardSelectListConfirmPagerView : MonoBehaviour
	{
		/// <summary>Cards shown on one page.</summary>
		public const int PAGE_CARD_NUM = 8;

		private const float CARD_INTERVAL_X = 170f;

		private const float CARD_INTERVAL_Y = -240f;

		private const int CARD_COLUMN_NUM = 4;

		[SerializeField]
		private GameObject _cardRoot;

		[SerializeField]
		private UIButton _prevButton;

		[SerializeField]
		private UIButton _nextButton;

		[SerializeField]
		private UILabel _pageLabel;

		private readonly List<UIBase_CardManager.CardObjData> _cards = new List<UIBase_CardManager.CardObjData>();

		private CardDetailUI _cardDetailUI;

		private int _page;

		public int MaxPage
		{
			get { return Mathf.Max(1, (_cards.Count + PAGE_CARD_NUM - 1) / PAGE_CARD_NUM); }
		}

		/// <summary>
		/// Builds the card objects of cardIdDict (card id to count), in the card list's order, and
		/// calls onFinish once they are shown.
		/// </summary>
		public void Init(Dictionary<int, int> cardIdDict, CardDetailUI cardDetailUI, Action onFinish)
		{
			_cardDetailUI = cardDetailUI;
			UIBase_CardManager cardManager = UIManager.GetInstance().getUIBase_CardManager();
			List<int> ids = cardManager.SortIDList(cardIdDict.Keys.ToList());
			cardManager.CrateSelectCard(_cardRoot, ids, _cardRoot.layer, false, () =>
			{
				_cards.Clear();
				_cards.AddRange(cardManager.getSelectCardListObjs());
				foreach (UIBase_CardManager.CardObjData card in _cards)
				{
					card.cardNum = cardIdDict[card.ids];
					AddNumLabel(card);
					UIEventListener.Get(card.CardObj).onClick = OnClickCard;
				}
				EventDelegate.Set(_prevButton.onClick, () => ShowPage(_page - 1));
				EventDelegate.Set(_nextButton.onClick, () => ShowPage(_page + 1));
				ShowPage(0);
				if (onFinish != null)
				{
					onFinish();
				}
			}, true);
		}

		/// <summary>Removes the card objects; the dialog calls it as it closes.</summary>
		public void OnCloseView()
		{
			foreach (UIBase_CardManager.CardObjData card in _cards)
			{
				if (card.CardObj != null)
				{
					UnityEngine.Object.Destroy(card.CardObj);
				}
			}
			_cards.Clear();
		}

		private void ShowPage(int page)
		{
			_page = Mathf.Clamp(page, 0, MaxPage - 1);
			for (int i = 0; i < _cards.Count; i++)
			{
				int index = i - _page * PAGE_CARD_NUM;
				bool isShow = index >= 0 && index < PAGE_CARD_NUM;
				_cards[i].CardObj.SetActive(isShow);
				if (isShow)
				{
					_cards[i].CardObj.transform.localPosition = new Vector3(index % CARD_COLUMN_NUM * CARD_INTERVAL_X, index / CARD_COLUMN_NUM * CARD_INTERVAL_Y, 0f);
				}
			}
			_prevButton.gameObject.SetActive(_page > 0);
			_nextButton.gameObject.SetActive(_page < MaxPage - 1);
			_pageLabel.text = (_page + 1) + "/" + MaxPage;
			Debug.Log("[CardSelectListConfirm] page " + _pageLabel.text + ": " + string.Join(", ", _cards.Skip(_page * PAGE_CARD_NUM).Take(PAGE_CARD_NUM).Select(c => c.Names + " x" + c.cardNum).ToArray()));
		}

		private static void AddNumLabel(UIBase_CardManager.CardObjData card)
		{
			GameObject numObj = new GameObject("NumLabel");
			numObj.transform.parent = card.CardObj.transform;
			numObj.transform.localScale = Vector3.one;
			numObj.layer = card.CardObj.layer;
			numObj.AddComponent<UILabel>().text = "x" + card.cardNum;
		}

		private void OnClickCard(GameObject cardObj)
		{
			if (_cardDetailUI != null)
			{
				_cardDetailUI.OnPushCardDetailOn(cardObj);
			}
		}
	}
}
