/*
 * Shows a panel that counts the player's PpTotal up toward 7, with one of two alert texts while
 * the panel is pressed. LoadResources must run before the panel exists; until then
 * UpdateAwakeCount does nothing. After SetUpEvent, every PP change refreshes the count.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class DragonInfomationUI : ClassInfomationUIBase
	{
		BattlePlayerViewBase _SelfBattlePlayerView = null;
		UILabel _label1 = null;
		UILabel _label2 = null;
		GameObject _chainSprite= null;

		public DragonInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView)
			: base(battlePlayerBase)
		{
			_SelfBattlePlayerView = battlePlayerView;
		}

		public override void ShowInfomation()
		{
			base.ShowInfomation();
			_infomationUI.SetActive(true);
			UpdateAwakeCount();
		}

		//カード情報の表示を閉じる
		public override void HideInfomation()
		{
			base.HideInfomation();
			_infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
		{
			// Alerts appear only while the player view is touchable; the text key switches once
			// PpTotal reaches 7.
			if (!_SelfBattlePlayerView.IsTouchable())
			{
				return;
			}
			if (_SelfBattlePlayerBase.PpTotal < 7)
			{
				AlertReset("Battle_0455");
			}
			else
			{
				AlertReset("Battle_0456");
			}
		}

		protected override void HideAlert()
		{
			if (_alertObject != null)
			{
				_alertObject.SetActive(false);
			}
		}

		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			//カード情報表示用オブジェクトを取得
			SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
			//先行シーケンスにアセットのロードを登録
			vfx.Register(base.LoadResources(parent, isPlayer));
			//後続シーケンスにUIに関する処理を登録
			vfx.Register(InstantVfx.Create(() =>
			{
				// The prefab is loaded and instantiated only when the sequence reaches this step,
				// after the base resources registered before it.
				GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomation_4");

				_infomationUI = NGUITools.AddChild(parent.gameObject,
												  GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomation_4"));
				//第2引数のパネルをarg1の子オブジェクトとして、設定
				_infomationUI.transform.parent = parent;
				//カードの座標を設定
				_infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
				var button = _infomationUI.GetComponent<WizardUIButton>();
				button.onPress.Add(new EventDelegate(ShowAlert));
				button.onRelease.Add(new EventDelegate(HideAlert));

				_label1 = _infomationUI.transform.FindChild("Label_1").gameObject.GetComponent<UILabel>();
				_label2 = _infomationUI.transform.FindChild("Label_2").gameObject.GetComponent<UILabel>();
				_label1.text = Data.SystemText.Get("Battle_0438");
				_label1.gameObject.SetActive(true);
				// Label_2 starts at 7, the remainder shown for a PpTotal of 0.
				_label2.text = 7.ToString();
				_label2.gameObject.SetActive(true);
				
				_chainSprite = _infomationUI.transform.FindChild("ChainSprite").gameObject;
				_chainSprite.SetActive(true);

				var atlasUIList = new List<GameObject>();
				atlasUIList.Add(_infomationUI);
				UIManager.GetInstance().AttachAtlas(atlasUIList, true);
				
				// The panel is built hidden; ShowInfomation activates it.
				_infomationUI.SetActive(false);
			}));

			return vfx;
		}

		//ドラゴンのカード用情報を表示するためにイベントを登録
		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);

			/// 覚醒回数変動時イベント
			player.OnChangePP += () =>
			{
				// Runs on every PP change; UpdateAwakeCount returns early until the panel exists.
				UpdateAwakeCount();
			};
		}

		public override void Recovery()
		{
			base.Recovery();

			// リロード対象データを再構築
			_infomationUI.SetActive(false);
			// Recovery refreshes the panel by switching it off and on; it dereferences
			// _infomationUI, so LoadResources must have created it.
			_infomationUI.SetActive(true);
		}

		/// <summary>
		/// 覚醒回数のテキストを更新
		/// </summary>
		void UpdateAwakeCount()
		{
			if (_infomationUI != null)
			{
				// Below 7 the label is dimmed and Label_2 shows the remainder, e.g. PpTotal 4
				// shows 3. At 7 or more the label is at full alpha, and the count and chain are
				// hidden.
				if (_SelfBattlePlayerBase.PpTotal < 7)
				{
					_label1.text = Data.SystemText.Get("Battle_0438");
					_label1.alpha = 0.5f;
					_label1.gameObject.SetActive(true);
					_label2.text = (7 - _SelfBattlePlayerBase.PpTotal).ToString();
					_label2.gameObject.SetActive(true);
					_chainSprite.SetActive(true);
				}
				else
				{
					_label1.alpha = 1.0f;
					_label2.gameObject.SetActive(false);
					_chainSprite.SetActive(false);
				}
			}
		}

	}
}
