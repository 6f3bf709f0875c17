/*
 * Shows a panel with the player's TurnPlayCardCount, plus an alert text while the panel is
 * pressed. LoadResources builds the panel hidden. After SetUpEvent, the count is refreshed
 * whenever a card or spell is played and when a turn ends.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class ElfInfomationUI : ClassInfomationUIBase
	{
		UILabel _playCountLabel = null;
		BattlePlayerViewBase _SelfBattlePlayerView = null;

		public ElfInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView)
			: base(battlePlayerBase)
		{
			_SelfBattlePlayerView = battlePlayerView;
		}

		//カード情報を表示する
		public override void ShowInfomation()
		{
			base.ShowInfomation();
			// The count is refreshed before the panel is shown; UpdatePlayCount does nothing to
			// the label if the panel does not exist yet.
			UpdatePlayCount(_SelfBattlePlayerBase);
			if (_infomationUI != null)
			{
				_infomationUI.SetActive(true);
			}
		}

		//カード情報の表示を閉じる
		public override void HideInfomation()
		{
			base.HideInfomation();
			_infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
		{
			// No alert appears while the player view is not touchable.
			if (_SelfBattlePlayerView.IsTouchable())
			{
				AlertReset("Battle_0452");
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
				GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomation_1");

				_infomationUI = NGUITools.AddChild(parent.gameObject,
												  GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomation_1"));
				//第2引数のパネルをarg1の子オブジェクトとして、設定
				_infomationUI.transform.parent = parent;
				//カードの座標を設定
				_infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
				var button = _infomationUI.GetComponent<WizardUIButton>();
				button.onPress.Add(new EventDelegate(ShowAlert));
				button.onRelease.Add(new EventDelegate(HideAlert));

				_playCountLabel = _infomationUI.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
				// Shows 0 until the first refresh.
				_playCountLabel.text = "0";

				var atlasUIList = new System.Collections.Generic.List<GameObject>();
				atlasUIList.Add(_infomationUI);
				UIManager.GetInstance().AttachAtlas(atlasUIList, true);
				
				_infomationUI.SetActive(false);
			}));

			return vfx;
		}

		//エルフのカード情報を表示する為に、イベントを登録
		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);

			player.OnAddPlayCardAfterEvent += () =>
			{
				UpdatePlayCount(player);
			};

			player.OnSpellPlayEvent += spell =>
			{
				UpdatePlayCount(player);
			};

			// This handler returns a value, which is why UpdatePlayCount returns
			// NullVfx.GetInstance() instead of nothing.
			player.OnTurnEndFinish += () =>
			{
				return UpdatePlayCount(player);
			};
		}

		public override void Recovery()
		{
			base.Recovery();

			// リロード対象データを再構築
			_infomationUI.SetActive(false);
			// Recovery refreshes the panel by switching it off and on; _infomationUI must already
			// exist.
			_infomationUI.SetActive(true);
		}

		VfxBase UpdatePlayCount(BattlePlayerBase battlePlayer)
		{
			if (_infomationUI != null)
			{
				// The count is read from the player passed in, which each event handler supplies
				// as the player given to SetUpEvent.
				_playCountLabel.text = battlePlayer.TurnPlayCardCount.ToString();
			}
			return NullVfx.GetInstance();
		}
	}
}
