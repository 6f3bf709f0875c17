/*
 * Shared layout for ranking screens. CreateCommon builds the header, the error message and a fixed
 * number of ranking rows under the scroll view, and callers fill the public rows. It must run
 * before the other members, which all use _header, _obj_errorMsg or _items. StartPreparing hides
 * both the list and the error, and EndPreparing shows one of them.
 */
using UnityEngine;
using System;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ランキングのレイアウト部分を担当するクラスたちの基底となるクラス
	/// </summary>
	public class BaseRanking : MonoBehaviour
	{
		[SerializeField]
		GameObject
			_obj_headerPos;
		[SerializeField]
		GameObject
			_obj_errorMsgPos;
		[SerializeField]
		UIScrollView
			_scrollView;
		[SerializeField]
		UIScrollBar
			_scrollBar;
		[SerializeField]
		GameObject
			_partsHeader;
		[SerializeField]
		GameObject
			_partsErrorMsg;
		[SerializeField]
		GameObject
			_partsRankingItem;

		Header
			_header;
		GameObject
			_obj_errorMsg;
		
		[HideInInspector]
		public RankingItem[]
			_items;



		protected void CreateCommon(int itemMaxNum)
		{
			_header = NGUITools.AddChild(_obj_headerPos, _partsHeader).GetComponent<Header>();
			_obj_errorMsg = NGUITools.AddChild(_obj_errorMsgPos, _partsErrorMsg);
			_obj_errorMsg.GetComponent<UILabel>().text = Data.SystemText.Get("Ranking_0202");

			_items = new RankingItem[itemMaxNum];
			for (int i = 0; i < _items.Length; ++i)
			{
				GameObject newObj = NGUITools.AddChild(_scrollView.gameObject, _partsRankingItem);
				// Rows are named from 1, so the first row is "1(Clone)".
				newObj.name = (i + 1).ToString() + "(Clone)";
				_items[i] = newObj.GetComponent<RankingItem>();
			}
		}

		/// <summary>
		/// Empty hook, overridden by ClassRanking.
		/// </summary>
		public virtual void Reset()
		{

		}

		public void SetActive(bool isActive)
		{
			// SetActive is called only when the state actually changes.
			if (this.gameObject.activeSelf != isActive)
			{
				this.gameObject.SetActive(isActive);
			}
		}


		public void StartPreparing()
		{
			SetVisibleRanking(false);
			SetVisibleErrorMsg(false);
		}

		public void EndPreparing()
		{
			// Whether the first row is active decides between the list and the error message. This
			// needs itemMaxNum of at least 1.
			if (_items[0].gameObject.activeSelf)
			{
				SetVisibleRanking(true);
				_scrollView.ResetPosition();
			}
			else
			{
				SetVisibleErrorMsg(true);
			}
		}

		public void SetTitle(string title)
		{
			_header.SetTitleText(title);
		}

		public void SetAggregateTerm(string term)
		{
			_header.SetAggregateTermText(term);
		}


		void SetVisibleRanking(bool isVisible)
		{
			_scrollView.gameObject.SetActive(isVisible);
			_scrollBar.gameObject.SetActive(isVisible);
		}

		
		void SetVisibleErrorMsg(bool isVisible)
		{
			_obj_errorMsg.SetActive(isVisible);
		}

		public void SetSeasonSelectBtn(bool isEnable, Action onClick)
		{
			_header.SetSeasonSelectBtn(isEnable, onClick);
		}
	}
}
