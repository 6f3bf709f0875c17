/*
 * Builds and drives a per-player hand-count widget and an on-demand alert banner for the battle
 * class information UI. LoadResources returns an InstantVfx whose callback loads both prefabs,
 * creates the hidden hand-count widget and resets the alert. SetUpEvent hooks the player's play,
 * hand and cemetery events so each one refreshes the count. Until that callback has run,
 * _handCount is null, so count refreshes and ShowInfomation do nothing. AlertReset builds the
 * alert lazily under GetInfomationUI() and lays it out mirrored for player or enemy side.
 */
using System;
using UnityEngine;
using Wizard.Battle.Info;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class ClassInfomationUIBase : IClassInfomationUI
	{
		/// <summary>
		/// Lower bound of the middle colour band: counts 7 and 8 get HAND_COUNT_M.
		/// </summary>
		private const int HAND_CARD_WARNING_COLOR_BORDER = 7;
		/// <summary>
		/// Holds the player given to the constructor; _SelfBattlePlayerBase returns this same
		/// reference.
		/// </summary>
		protected readonly BattlePlayerBase ekc;
		protected BattlePlayerBase _SelfBattlePlayerBase { get { return ekc; } }
		protected bool IsSelectNow;

		public ClassInfomationUIBase(BattlePlayerBase battlePlayerBase)
		{
			ekc = battlePlayerBase;
		}

		protected GameObject _infomationUI;
        protected GameObject _alertObject = null;
        protected UILabel _alertlabel;
		protected GameObject _handCount;
		protected UILabel _handCountLabel;
		protected UISprite _handCountIcon;

		protected readonly Vector3 PLAYER_HANDCOUNT_POSITION = new Vector3(100, 40, 0);
		protected readonly Vector3 PLAYER_CLASS_INFOMATION_POSITION = new Vector3(100, 100, 0);
		private readonly Vector3 EVENT_PLAYER_CLASS_INFORMATION_POSITION = new Vector3(100, 160, 0);
		private readonly Vector3 EVENT_ENEMY_CLASS_INFORMATION_POSITION = new Vector3(-100, -134, 0);
		protected readonly Vector3 ENEMY_HANDCOUNT_POSITION = new Vector3(-100, -40, 0);
		protected readonly Vector3 ENEMY_CLASS_INFORMATION_POSITION = new Vector3(-100, -100, 0);
		protected readonly int FIRST_HAND_COUNT = 3;

        protected readonly Vector3 PLAYER_ALERT_POSITION = new Vector3(168.5f, 70, 0);
        protected readonly Vector3 ENEMY_ALERT_POSITION = new Vector3(-155, -70, 0);
        protected readonly Vector3 PLAYER_ALERT_LABEL_POSITION = new Vector3(-231, 0, 0);
        protected readonly Vector3 ENEMY_ALERT_LABEL_POSITION = new Vector3(231, 0, 0);
        protected readonly Vector2 ALERT_SIZE = new Vector2(505, 60);
        protected readonly Vector2 ALERT_LABEL_SIZE = new Vector2(462, 28);



        protected static readonly Color HAND_COUNT_S = new Color(1f, 1f, 1f);
		protected static readonly Color HAND_COUNT_M = new Color(0.99609375f, 0.80078125f, 0.26953125f);
		protected static readonly Color HAND_COUNT_L = new Color(0.83203125f, 0.078125f, 0.078125f);

		//***************************
		//振る舞い
		//***************************
		/// <summary>
		/// インフォメーションUIのゲームオブジェクトを取得する
		/// </summary>
		/// <returns></returns>
		public virtual GameObject GetInfomationUI()
		{
			return _infomationUI;
		}

		/// <summary>
		/// インフォメーションを表示する
		/// </summary>
		public virtual void ShowInfomation()
		{
			UpdateHandCardCount(ekc);
			// With AlwaysShowStatusPanel set, the widget stays hidden, and the count reaches the
			// player only through StatusPanelControl.SetHandCount.
			if (!BattlePlayerViewBase.AlwaysShowStatusPanel && _handCount != null)
			{
				_handCount.SetActive(true);
			}
		}

		/// <summary>
		/// インフォメーションを非表示にする
		/// </summary>
		public virtual void HideInfomation()
		{
			if (_handCount != null)
			{
				_handCount.SetActive(false);
			}
		}

		/// <summary>
		/// クラスインフォメーションUIの座標を取得する
		/// </summary>
		/// <param name="isPlayer"></param>
		/// <returns></returns>
		protected Vector3 GetClassInfomationPosition(bool isPlayer)
		{
			// AlwaysShowStatusPanel swaps in a separate pair of positions, for example (100,160,0)
			// instead of (100,100,0) for the player.
			if (BattlePlayerViewBase.AlwaysShowStatusPanel) return isPlayer ? EVENT_PLAYER_CLASS_INFORMATION_POSITION : EVENT_ENEMY_CLASS_INFORMATION_POSITION;
			return isPlayer ? PLAYER_CLASS_INFOMATION_POSITION : ENEMY_CLASS_INFORMATION_POSITION;
		}
		
		//***************************
		//描画
		//***************************
		protected virtual void ShowAlert()
		{ }
		protected virtual void HideAlert()
		{ }
		protected void AlertReset(string text)
		{
			// The alert is created once and reused; LoadResources sets _alertObject back to null
			// so the next call builds a new one.
			if (_alertObject == null)
			{
				// Needs the prefab loaded by LoadResources and a non-null parent from
				// GetInfomationUI().
				_alertObject = NGUITools.AddChild(GetInfomationUI(), GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomationAlert"));
				_alertlabel = _alertObject.transform.FindChild("Label").GetComponent<UILabel>();
			}
			_alertObject.SetActive(true);
			// All geometry is reapplied on every call, and the two sides mirror each other: the
			// label sits at x -231 with a left pivot for the player and at x 231 with a right
			// pivot for the enemy.
			_alertObject.transform.localPosition = ekc.IsPlayer ? PLAYER_ALERT_POSITION : ENEMY_ALERT_POSITION;
			_alertObject.GetComponent<UISprite>().width = (int)ALERT_SIZE.x;
			_alertObject.GetComponent<UISprite>().height = (int)ALERT_SIZE.y;
			_alertlabel.pivot = ekc.IsPlayer ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
			_alertlabel.transform.localPosition = ekc.IsPlayer ? PLAYER_ALERT_LABEL_POSITION : ENEMY_ALERT_LABEL_POSITION;
			_alertlabel.width = (int)ALERT_LABEL_SIZE.x;
			_alertlabel.height = (int)ALERT_LABEL_SIZE.y;
			// The argument is a key resolved through Data.SystemText.Get, not the text that is
			// shown.
			_alertlabel.text = Data.SystemText.Get(text);
			// ShrinkContent scales long text down to fit the 462x28 label instead of overflowing
			// it.
			_alertlabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

		/// <summary>
		/// リソースを読み込む
		/// </summary>
		/// <param name="parent">表示するUIゲームオブジェクトの親</param>
		/// <param name="isPlayer">自軍について表示するかどうか</param>
		public virtual VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			return InstantVfx.Create(() =>
			{
				GameMgr.PrefabMgrIns().Load("UI/Battle/HandCount");
                GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomationAlert");

                // Forces AlertReset to rebuild the alert against the freshly loaded prefab.
                _alertObject = null;
                _handCount = NGUITools.AddChild(parent.gameObject, GameMgr.PrefabMgrIns().Get("UI/Battle/HandCount"));
				_handCount.transform.localPosition = isPlayer ? PLAYER_HANDCOUNT_POSITION : ENEMY_HANDCOUNT_POSITION;
				_handCountLabel = _handCount.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
				_handCountIcon = _handCount.transform.FindChild("Icon").gameObject.GetComponent<UISprite>();
				// Shows 3 until the first player event triggers UpdateHandCardCount.
				_handCountLabel.text = FIRST_HAND_COUNT.ToString();

				var panelList = new System.Collections.Generic.List<GameObject>
				{
					_handCount
				};
				UIManager.GetInstance().AttachAtlas(panelList, true);

				// Starts hidden; ShowInfomation or Recovery turns it on.
				_handCount.SetActive(false);
			});
		}
		
		//***************************
		//動作(振る舞いから派生)
		//***************************
		/// <summary>
		/// 初期イベントの更新
		/// </summary>
		/// <param name="player"></param>
		public virtual void SetUpEvent(BattlePlayerBase player)
		{
			// Each call adds a new set of handlers, so calling this twice refreshes the count
			// twice per event.
			player.OnAddPlayCardAfterEvent += () =>
			{
				UpdateHandCardCount(player);
			};
			player.OnAddHandCardAfterEvent += () =>
			{
				UpdateHandCardCount(player);
			};
			player.OnAddCemeteryAfterEvent += () =>
			{
				UpdateHandCardCount(player);
				// The cemetery event expects a vfx back, so an empty NullVfx is returned.
				return NullVfx.GetInstance();
			};
		}

		/// <summary>
		/// 初期UIを作り直す
		/// </summary>
		public virtual void Recovery()
		{
			//いったん非表示にして
			_handCount.SetActive(false);
			//常に表示フラグが立っていなければ、表示する
			if (!BattlePlayerViewBase.AlwaysShowStatusPanel)
				_handCount.SetActive(true);
		}

        /// <summary>
        /// カード枚数に応じた色を取得
        /// </summary>
        /// <param name="handCardCount"></param>
        /// <returns></returns>
        public static Color GetHandCardCountColor(int handCardCount)
        {
            // Trace: 6 gives white, 7 and 8 give HAND_COUNT_M, exactly 9 gives HAND_COUNT_L, and
            // 10 or more fall through to white.
            if (HAND_CARD_WARNING_COLOR_BORDER <= handCardCount && handCardCount < 9)
            {
                return HAND_COUNT_M;
            }
            if (handCardCount == 9)
            {
                return HAND_COUNT_L;
            }
            return HAND_COUNT_S;
        }

		private void UpdateHandCardCount(BattlePlayerBase battlePlayer)
		{
			// Skips the update entirely until LoadResources' vfx has created the widget, including
			// the status panel update below.
			if (_handCount == null) return;
			_handCountLabel.text = battlePlayer.HandCardList.Count.ToString();
			var color = GetHandCardCountColor(battlePlayer.HandCardList.Count);
			_handCountLabel.color = color;
			_handCountIcon.color = color;
			// Keeps the status panel in step with the widget, so the count is still current when
			// AlwaysShowStatusPanel hides the widget.
			battlePlayer.StatusPanelControl.SetHandCount(battlePlayer.HandCardList.Count);
		}

		public void SetIsSelect(bool flg)
		{
			// Only stores the flag; derived classes read IsSelectNow.
			IsSelectNow = flg;
		}
	}
}
