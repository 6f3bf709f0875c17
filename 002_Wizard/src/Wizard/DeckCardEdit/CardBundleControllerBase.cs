namespace Wizard.DeckCardEdit
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// The two card areas of a card selecting screen: the paging list (PagingList), the ids that
	/// meet the filter CARD_NUM_PER_PAGE to a page, and the selection area (SelectionAreaList), the
	/// chosen cards with their counts. A card goes into the selection while copies of it are left
	/// (GetHaveNum less CountCardNumInSelectionArea); each paging card shows what is left.
	/// </summary>
	public class CardBundleControllerBase
	{
		/// <summary>Cards on one page of the paging list.</summary>
		public const int CARD_NUM_PER_PAGE = 16;

		private const float CARD_SCALE = 0.65f;

		protected UIBase_CardManager.FilterParameter m_filter = new UIBase_CardManager.FilterParameter();

		protected UITexture m_sleeveOriginal;

		protected GameObject m_cardInfoOriginal;

		private readonly Transform _parentSelection;

		private readonly Transform _parentPaging;

		/// <summary>Runs each time a page of the paging list has been made and shown.</summary>
		public event Action OnCreatePagingCard;

		public CardBundleControllerBase(Transform parentDeck, Transform parentPage, UITexture sleeveOriginal, GameObject cardInfoOriginal)
		{
			_parentSelection = parentDeck;
			_parentPaging = parentPage;
			m_sleeveOriginal = sleeveOriginal;
			m_cardInfoOriginal = cardInfoOriginal;
			if (m_cardInfoOriginal != null)
			{
				m_cardInfoOriginal.SetActive(false);
			}
			PagingList = new CachingCardBundle(new CardCreator(), parentPage, sleeveOriginal, CARD_SCALE);
			SelectionAreaList = new CachingCardBundle(new CardCreator(), parentDeck, sleeveOriginal, CARD_SCALE);
			PagingList.OnCreateCard += UpdateCardInfo;
		}

		public CachingCardBundle PagingList { get; private set; }

		public CachingCardBundle SelectionAreaList { get; private set; }

		/// <summary>Set by the screen's setup once the first page is shown.</summary>
		public bool IsReady { get; protected set; }

		/// <summary>The page shown, from 0.</summary>
		public int CurrentPage { get; protected set; }

		/// <summary>The last page, from 0.</summary>
		public int MaxPage { get; protected set; }

		/// <summary>Whether the cards show their evolved side.</summary>
		public bool IsEvolveMode { get; set; }

		/// <summary>The conditions of the paging list.</summary>
		public UIBase_CardManager.FilterParameter FilterParameter
		{
			get { return m_filter; }
			set { m_filter = value; }
		}

		/// <summary>Ids of the paging list: every card that meets the filter, in deck order.</summary>
		protected virtual List<int> GetFilteringIDList()
		{
			return UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(m_filter).ToList();
		}

		/// <summary>
		/// Shows page page (kept within the pages there are) of the paging list; isImmediate puts
		/// the cards in their places at once. OnCreatePagingCard runs once the page is shown.
		/// </summary>
		public void LoadPagingCard(int page, bool isImmediate)
		{
			List<int> ids = GetFilteringIDList();
			MaxPage = Mathf.Max(0, (ids.Count - 1) / CARD_NUM_PER_PAGE);
			CurrentPage = Mathf.Clamp(page, 0, MaxPage);
			List<int> current = ids.Skip(CurrentPage * CARD_NUM_PER_PAGE).Take(CARD_NUM_PER_PAGE).ToList();
			PagingList.CreateCards(current, true, true, null, () =>
			{
				AccordCardInfo();
				Reposition(_parentPaging, PagingList, isImmediate);
				if (OnCreatePagingCard != null)
				{
					OnCreatePagingCard();
				}
			});
		}

		/// <summary>Makes the queued cards of both areas; the screen calls it once a frame.</summary>
		public void UpdateCardCreator()
		{
			PagingList.UpdateCardCreator();
			SelectionAreaList.UpdateCardCreator();
		}

		/// <summary>
		/// Puts one copy of a paging card into the selection. Returns the copies selected before,
		/// or -1 when none is left to select.
		/// </summary>
		public virtual int InsertToSelectionArea(CardObject card)
		{
			if (card == null)
			{
				return -1;
			}
			int selected = CountCardNumInSelectionArea(card.ids);
			if (selected >= GetHaveNum(card.ids))
			{
				return -1;
			}
			SelectionAreaList.Insert(card.ids);
			Reposition(_parentSelection, SelectionAreaList, false);
			UpdateCardInfo(card);
			return selected;
		}

		/// <summary>
		/// Takes one copy of a card out of the selection. Returns the copies selected before, or
		/// -1 when the card is not selected.
		/// </summary>
		public virtual int RemoveFromSelectionArea(CardObject card)
		{
			CardObject selected = (card == null) ? null : SelectionAreaList.FindWithID(card.ids);
			if (selected == null)
			{
				return -1;
			}
			int count = selected.cardNum;
			SelectionAreaList.Decrease(selected);
			Reposition(_parentSelection, SelectionAreaList, false);
			CardObject paging = PagingList.FindWithID(card.ids);
			if (paging != null)
			{
				UpdateCardInfo(paging);
			}
			return count;
		}

		/// <summary>Shows on a paging card how many copies are left to select.</summary>
		protected virtual void UpdateCardInfo(CardObject card)
		{
			CardListTemplate template = card.GetComponent<CardListTemplate>();
			if (template != null)
			{
				template.SetNum(GetHaveNum(card.ids) - CountCardNumInSelectionArea(card.ids));
			}
		}

		/// <summary>Brings every paging card's info in line with the counts.</summary>
		public void AccordCardInfo()
		{
			PagingList.ForEach(UpdateCardInfo);
		}

		/// <summary>Copies of a card the player owns.</summary>
		public int GetHaveNum(int cardId)
		{
			return GameMgr.GetIns().GetDataMgrIns().GetPossessionCardNum(cardId);
		}

		/// <summary>Copies of a card in the selection.</summary>
		public int CountCardNumInSelectionArea(int cardId)
		{
			CardObject card = SelectionAreaList.FindWithID(cardId);
			return (card == null) ? 0 : card.cardNum;
		}

		/// <summary>Destroys the cards of both areas.</summary>
		public void DestroyAll()
		{
			PagingList.DestroyAll();
			SelectionAreaList.DestroyAll();
		}

		/// <summary>Hands an area's shown cards to the grid under its parent, if it has one.</summary>
		private static void Reposition(Transform parent, CachingCardBundle bundle, bool isImmediate)
		{
			CardSelectListUI_Positioning grid = (parent == null) ? null : parent.GetComponent<CardSelectListUI_Positioning>();
			if (grid == null)
			{
				return;
			}
			grid.Change(bundle.ObjectList.ToArray());
			if (isImmediate)
			{
				grid.Immediate();
			}
		}
	}
}
