/*
 * Shows the battle log as a scrolling panel. Show activates every log item and creates a hidden
 * close dialog whose close start calls BattleLogManager.HideLog. It also caches the scroll view's
 * default Y once, repositions the grid, then fades and slides the panel in. Hide stops the tween
 * and destroys that dialog, so the next Show creates a new one. SortLogItem renames the log items
 * by their order and re-lays out the grid.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogWindow : MonoBehaviour
	{
		#region Editor
		[SerializeField] public UIPanel _mainPanel;
		[SerializeField] public UILabel _mainPanelTitle;
		[SerializeField] public UIScrollView _scrollView;
		[SerializeField] public UIGrid _logGrid;
		[SerializeField] public UIButton _closeButton;
		[SerializeField] public UIButton _BG;
		#endregion


		private DialogBase _dummyDialog = null;
		/// <summary>
		/// Fixed local position, set both in Awake and on every Show.
		/// </summary>
		private static readonly Vector3 WINDOW_POS = new Vector3(360f, 0f, 0f);

		public float _posYDefault;
		private bool _isPosYDefaultChached;

		/// <summary>
		/// 開始アニメーションの終了後にUIGridによるReposition()を行うと一方向にスライドアニメーションしてしまう。
		/// Awakeメソッドで先に位置情報を設定することで回避できる（らしい…）
		/// </summary>
		private void Awake()
		{
			this._mainPanel.transform.localPosition = BattleLogWindow.WINDOW_POS;
		}

		private void Start()
		{
			_mainPanelTitle.text = Data.SystemText.Get("Battle_0442");

			UIManager.GetInstance().AttachAtlas(this.gameObject, true);

			// Used by the grid's Reposition; int.Parse requires every log item's name to be an
			// integer, as SortLogItem assigns.
			_logGrid.onCustomSort = (a, b) =>
			{
				return a.GetSiblingIndex().CompareTo(int.Parse(b.gameObject.name));
			};

			// The close button and the background both route to the manager's HideLog.
			_closeButton.onClick.Add(new EventDelegate(BattleLogManager.GetInstance().HideLog));
			_BG.onClick.Add(new EventDelegate(BattleLogManager.GetInstance().HideLog));
		}


		public void Show()
		{
			SetActiveLogItemAll(true);

			if (_dummyDialog == null)
			{
				// The dialog stays inactive; it exists so its close start can trigger HideLog. It
				// is recreated after each Hide.
				_dummyDialog = UIManager.GetInstance().CreateDialogClose();
				_dummyDialog.gameObject.SetActive(false);
				_dummyDialog.InactiveBackView();
				//MEMO: クロージング時にSEを鳴らさない
				_dummyDialog.CloseSe = Se.TYPE.NONE;

				_dummyDialog.OnCloseStart += () =>
				{
					BattleLogManager.GetInstance().HideLog();
				};
			}

			// The flag makes the Y caching run only on the first Show.
			if (!_isPosYDefaultChached)
			{
				_CachePosY();
			}

			_logGrid.Reposition();
			_scrollView.InvalidateBounds();
			// When the content is taller than the view, the bottom pivot makes ResetPosition land
			// at the bottom end; otherwise it lands at the top.
			_scrollView.contentPivot = _scrollView.shouldMoveVertically ? UIWidget.Pivot.Bottom : UIWidget.Pivot.Top;
			_scrollView.ResetPosition();

			_mainPanel.alpha = 0f;
			TweenAlpha.Begin(_mainPanel.gameObject, 0.3f, 1f);

			this._mainPanel.transform.localPosition = BattleLogWindow.WINDOW_POS;

			// MoveFrom starts 5 units below WINDOW_POS.y and eases to it over 0.3 s, alongside the
			// alpha fade.
			iTween.MoveFrom(_mainPanel.gameObject, iTween.Hash("y", BattleLogWindow.WINDOW_POS.y - 5f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		}

		public void Hide()
		{
			// Stops any slide still running so it cannot continue after hiding.
			iTween.Stop(_mainPanel.gameObject);

			if (_dummyDialog != null)
			{
				// The field is cleared before Destroy so no later call can touch the destroyed
				// dialog.
				var dummyDialog = _dummyDialog;
				_dummyDialog = null;
				Destroy(dummyDialog.gameObject);
			}
		}

		/// <summary>
		/// 非表示状態のUIGridのないポジション情報を取得してセットアップを行う。
		/// </summary>
		private void _CachePosY()
		{
			// Temporarily pivots to top, resets, reads Y, then restores the caller's pivot.
			var tmpPivot = _scrollView.contentPivot;

			_scrollView.contentPivot = UIWidget.Pivot.Top;
			_scrollView.ResetPosition();

			_posYDefault = _scrollView.transform.localPosition.y;

			_isPosYDefaultChached = true;
			_scrollView.contentPivot = tmpPivot;
		}

		public void SetActiveLogItemAll(bool isActive)
		{
			var itemNum = _logGrid.transform.childCount;
			for (int i = 0; i < itemNum; ++i)
			{
				var item = _logGrid.transform.GetChild(i).gameObject;
				// Toggles only items whose state differs, which avoids needless SetActive calls.
				if (item.activeSelf != isActive)
				{
					item.SetActive(isActive);
				}
			}
		}

		/// <summary>
		/// NGUI上で描画順の変更がないか確認してソートがかかっていら一回のみ呼ぶべき処理。
		/// ログ登録と同様の処理だが、LogItem自体にSetActiveがかかった後に呼ぶと、
		/// SetActiveが300件分発生してしまうのでそれを防ぐための処理。
		/// </summary>
		public void SortLogItem()
		{
			var itemNum = _logGrid.transform.childCount;
			for (int i = 0; i < itemNum; ++i)
			{
				// Names follow the current child order and start at 1, so three items become "1",
				// "2" and "3".
				_logGrid.transform.GetChild(i).gameObject.name = (i + 1).ToString();
			}
			_logGrid.Reposition();
		}
	}

}
