namespace Wizard.DeckCardEdit
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Base of the screens that pick cards out of a paged card list into a selection area (card
	/// destruct): the subclass makes m_cardBundle in onFirstStart before calling this one, then
	/// sets up its pages. Tapping a paging card puts one copy into the selection, tapping a
	/// selected card (named "Selected_" and its id) takes one out. The page buttons turn the
	/// pages; ShowFilterMenu opens a filter in a dialog and applies it when the dialog closes.
	/// </summary>
	public class CardSelectListUIBase : UIBase
	{
		/// <summary>Copies of one card a selection may hold while _enableSelectSameKindCardNum is on.</summary>
		public const int SAME_KIND_CARD_NUM_MAX = 3;

		/// <summary>What a tap on a card may do.</summary>
		protected class StateCardDrag
		{
			/// <summary>Whether a card under maintenance may still go into the selection.</summary>
			public bool IsDraggableMaintenance;
		}

		/// <summary>The selection area's scrolling.</summary>
		protected class StateEdit
		{
			private UIScrollView _scrollView;

			public void Setup(Transform selectionParent)
			{
				_scrollView = (selectionParent == null) ? null : selectionParent.GetComponentInParent<UIScrollView>();
			}

			/// <summary>Scrolls the selection area back to its start.</summary>
			public void ResetScroll()
			{
				if (_scrollView != null)
				{
					_scrollView.ResetPosition();
				}
			}
		}

		[SerializeField]
		protected Transform _parentSelectionObj;

		[SerializeField]
		protected Transform m_parentPagingObj;

		[SerializeField]
		protected UITexture m_sleeveOriginal;

		[SerializeField]
		protected GameObject m_cardInfoOriginal;

		[SerializeField]
		protected FilterController _pagingFilter;

		[SerializeField]
		protected FilterController _selectCardFilter;

		[SerializeField]
		protected UILabel _redetherNum;

		[SerializeField]
		private SimpleCardDetail _simpleDetail;

		[SerializeField]
		private GameObject _selectEffect;

		[SerializeField]
		private UIButton _nextPageButton;

		[SerializeField]
		private UIButton _prevPageButton;

		[SerializeField]
		private UILabel _pageLabel;

		protected CardBundleControllerBase m_cardBundle;

		protected StateCardDrag _stateCardDrag = new StateCardDrag();

		protected StateEdit _stateEdit = new StateEdit();

		/// <summary>Caps the copies of one card in the selection at SAME_KIND_CARD_NUM_MAX.</summary>
		protected bool _enableSelectSameKindCardNum = true;

		/// <summary>Resources the subclass loaded for this screen.</summary>
		protected List<string> _resourcePathList;

		/// <summary>True while the screen sets up; the loading overlay stays closed meanwhile.</summary>
		protected bool IsSetup;

		private bool _isLoading;

		private bool _isEffectRequested;

		private bool _isEffectReady;

		/// <summary>Setting it opens (true) or closes the centre loading overlay, except during setup.</summary>
		protected bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				if (_isLoading = value && !IsSetup)
				{
					UIManager.GetInstance().createInSceneCenterLoading(true);
				}
				else
				{
					UIManager.GetInstance().closeInSceneCenterLoading();
				}
			}
		}

		/// <summary>The chosen cards.</summary>
		protected CachingCardBundle SelectionAreaList
		{
			get { return m_cardBundle.SelectionAreaList; }
		}

		public override void onFirstStart()
		{
			base.onFirstStart();
			IsShowFooterMenu = true;
			m_cardBundle.PagingList.OnCreateCard += card =>
			{
				UIEventListener.Get(card.CardObj).onClick = go => OnTapPagingCard(card);
			};
			m_cardBundle.SelectionAreaList.OnCreateCard += card =>
			{
				card.CardObj.name = "Selected_" + card.ids;
				UIEventListener.Get(card.CardObj).onClick = go => OnTapSelectionCard(card);
			};
			m_cardBundle.OnCreatePagingCard += OnShowPage;
		}

		protected override void onClose()
		{
			IsLoading = false;
			m_cardBundle.DestroyAll();
			base.onClose();
		}

		public override void onMove()
		{
			if (m_cardBundle != null)
			{
				m_cardBundle.UpdateCardCreator();
			}
			base.onMove();
		}

		/// <summary>Puts one copy of a paging card into the selection; returns the copies selected before, or -1.</summary>
		public virtual int InsertToSelectionArea(CardObject card)
		{
			if (_enableSelectSameKindCardNum && m_cardBundle.CountCardNumInSelectionArea(card.ids) >= SAME_KIND_CARD_NUM_MAX)
			{
				return -1;
			}
			int previous = m_cardBundle.InsertToSelectionArea(card);
			if (previous >= 0)
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_DECK_CARD_MOVE_IN);
				PlaySelectEffect(SelectionAreaList.FindWithID(card.ids));
			}
			return previous;
		}

		/// <summary>Takes one copy of a card out of the selection; returns the copies selected before, or -1.</summary>
		public virtual int RemoveFromSelectionArea(CardObject card)
		{
			int previous = m_cardBundle.RemoveFromSelectionArea(card);
			if (previous >= 0)
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_DECK_CARD_MOVE_OUT);
			}
			return previous;
		}

		private void OnTapPagingCard(CardObject card)
		{
			if (IsLoading)
			{
				return;
			}
			if (card.IsMaintenance && !_stateCardDrag.IsDraggableMaintenance)
			{
				ShowDetail(card);
				return;
			}
			InsertToSelectionArea(card);
		}

		private void OnTapSelectionCard(CardObject card)
		{
			if (IsLoading)
			{
				return;
			}
			RemoveFromSelectionArea(card);
		}

		/// <summary>Brings the paging cards' infos and the page label in line with the counts.</summary>
		protected virtual void AccordCardInfo()
		{
			m_cardBundle.AccordCardInfo();
			UpdatePageLabel();
		}

		/// <summary>Shows the current page again, from the current filter and counts.</summary>
		protected void FetchPagingCard()
		{
			LoadPage(m_cardBundle.CurrentPage);
		}

		private void LoadPage(int page)
		{
			IsLoading = true;
			Action onLoaded = null;
			onLoaded = () =>
			{
				m_cardBundle.OnCreatePagingCard -= onLoaded;
				IsLoading = false;
			};
			m_cardBundle.OnCreatePagingCard += onLoaded;
			m_cardBundle.LoadPagingCard(page, true);
		}

		/// <summary>The next page button.</summary>
		public void OnBtnPushNextPage()
		{
			if (!IsLoading && m_cardBundle.CurrentPage < m_cardBundle.MaxPage)
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				LoadPage(m_cardBundle.CurrentPage + 1);
			}
		}

		/// <summary>The previous page button.</summary>
		public void OnBtnPushPrevPage()
		{
			if (!IsLoading && m_cardBundle.CurrentPage > 0)
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				LoadPage(m_cardBundle.CurrentPage - 1);
			}
		}

		private void OnShowPage()
		{
			UpdatePageLabel();
			List<string> cards = new List<string>();
			for (int i = 0; i < m_cardBundle.PagingList.CountKind; i++)
			{
				CardObject card = m_cardBundle.PagingList.FindWithIndex(i);
				int have = m_cardBundle.GetHaveNum(card.ids);
				cards.Add(card.ids + " " + card.Names + " " + (have - m_cardBundle.CountCardNumInSelectionArea(card.ids)) + "/" + have);
			}
			Debug.Log("[" + GetType().Name + "] page " + (m_cardBundle.CurrentPage + 1) + "/" + (m_cardBundle.MaxPage + 1) + ": " + string.Join(", ", cards.ToArray()));
		}

		private void UpdatePageLabel()
		{
			if (_pageLabel != null)
			{
				_pageLabel.text = (m_cardBundle.CurrentPage + 1) + "/" + (m_cardBundle.MaxPage + 1);
			}
			if (_nextPageButton != null)
			{
				_nextPageButton.gameObject.SetActive(m_cardBundle.CurrentPage < m_cardBundle.MaxPage);
			}
			if (_prevPageButton != null)
			{
				_prevPageButton.gameObject.SetActive(m_cardBundle.CurrentPage > 0);
			}
		}

		/// <summary>
		/// Opens filter in a dialog titled title; when the dialog closes, the paging filter refetches
		/// the pages and the selection filter narrows the selection area.
		/// </summary>
		protected void ShowFilterMenu(FilterController filter, string title)
		{
			Transform home = filter.transform.parent;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.XL);
			dialog.SetTitleLabel(title);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetObj(filter.gameObject);
			filter.Show();
			dialog.OnClose = () =>
			{
				filter.Hide();
				filter.transform.parent = home;
				if (filter == _pagingFilter)
				{
					m_cardBundle.FilterParameter = filter.GetFilterParameter(m_cardBundle.FilterParameter);
					_stateEdit.ResetScroll();
					LoadPage(0);
				}
				else
				{
					SelectionAreaList.ApplyFilter(filter.GetFilterParameter(new UIBase_CardManager.FilterParameter()));
				}
			};
		}

		/// <summary>
		/// The asset paths of the selection effect; asking for them also readies the effect, which
		/// SetupEffect waits for.
		/// </summary>
		protected List<string> GetEffectAssetPathList()
		{
			if (_selectEffect == null)
			{
				return new List<string>();
			}
			_isEffectRequested = true;
			return GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(_selectEffect, () => { _isEffectReady = true; });
		}

		/// <summary>Runs onEnd once the selection effect is ready (at once when there is none to wait for).</summary>
		protected void SetupEffect(Action onEnd)
		{
			StartCoroutine(WaitEffect(onEnd));
		}

		private IEnumerator WaitEffect(Action onEnd)
		{
			while (_isEffectRequested && !_isEffectReady)
			{
				yield return null;
			}
			if (_selectEffect != null)
			{
				_selectEffect.SetActive(false);
			}
			onEnd();
		}

		private void PlaySelectEffect(CardObject card)
		{
			if (_selectEffect == null || card == null || !_isEffectReady)
			{
				return;
			}
			_selectEffect.transform.position = card.CardObj.transform.position;
			_selectEffect.SetActive(false);
			_selectEffect.SetActive(true);
		}

		/// <summary>Readies the tap and scroll states and the page buttons.</summary>
		protected void SetupState()
		{
			_stateEdit.Setup(_parentSelectionObj);
			if (_nextPageButton != null)
			{
				EventDelegate.Set(_nextPageButton.onClick, OnBtnPushNextPage);
			}
			if (_prevPageButton != null)
			{
				EventDelegate.Set(_prevPageButton.onClick, OnBtnPushPrevPage);
			}
			UpdatePageLabel();
		}

		/// <summary>Readies the card detail window, hidden.</summary>
		protected void SetupSimpleDetail()
		{
			if (_simpleDetail != null)
			{
				_simpleDetail.ActiveCraftPanel(false);
				_simpleDetail.ActiveCloseCollider(true);
			}
		}

		private void ShowDetail(CardObject card)
		{
			if (_simpleDetail != null)
			{
				_simpleDetail.ChangeDetail(card.ids);
			}
		}

		protected void HideDetail()
		{
			if (_simpleDetail != null)
			{
				_simpleDetail.HideDetail();
			}
		}

		/// <summary>The screen has faded in: from now on the loading overlay may show.</summary>
		protected void OnFinishFadeIn()
		{
			IsSetup = false;
		}
	}
}
