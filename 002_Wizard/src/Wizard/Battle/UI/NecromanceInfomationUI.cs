/*
 * Shows a class panel holding the number of non-class cards in a player's cemetery, refreshed when
 * cards enter the cemetery or necromance fires. The panel is created inside a queued effect, so
 * events can arrive before its label exists. In that case UpdateGraveCount only stores the player,
 * and LoadResources replays the update once the label is built. Pressing the panel shows an alert
 * when the player view is touchable, and releasing it hides the alert.
 */
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Skill;
using ToolboxAutoTest;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Operation;
using Wizard.Battle.View;
using Wizard.Battle.Def;
using Wizard.Battle.ToolboxBattleMgr;
using Wizard.Battle.Server;
using Wizard;
using Wizard.Battle;
using System.Collections.Generic;
using Wizard.AutoTest;
using Wizard.Battle.ToolboxBattleMgr.Ability;
using Wizard.Battle.ToolboxBattleAction;
using UnityEngine;



namespace Wizard.Battle.UI
{
	public class NecromanceInfomationUI : ClassInfomationUIBase	
	{
		/// <summary>
		/// 墓地カードの枚数を表示するラベル
		/// </summary>
		private UILabel _label1;

		/// <summary>
		/// 一時保存プレイヤー (ラベルが生成される前にダメージを受けた時にアップデートできないので記憶しておく)
		/// </summary>
		private BattlePlayerBase _player;

		/// <summary>
		/// バトル中プレイヤービュー
		/// </summary>
		private Wizard.Battle.View.BattlePlayerViewBase _SelfBattlePlayerView;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NecromanceInfomationUI(BattlePlayerBase battlePlayerBase, Wizard.Battle.View.BattlePlayerViewBase battlePlayerView)
			: base(battlePlayerBase)
		{
			_SelfBattlePlayerView = battlePlayerView;
		}

		/// <summary>
		/// バトル画面にクラス情報を表示
		/// </summary>
		public override void ShowInfomation()
		{
			base.ShowInfomation();
			// _infomationUI is assigned only when the effect queued by LoadResources plays, so
			// this must not be called before then.
			_infomationUI.SetActive(true);
		}
		
		/// <summary>
		/// バトル画面にクラス情報を非表示
		/// </summary>
		public override void HideInfomation()
		{
			base.HideInfomation();
			_infomationUI.SetActive(false);
		}

		/// <summary>
		/// 画面にアレアート画面を表示
		/// </summary>
		protected override void ShowAlert()
		{
			if(_SelfBattlePlayerView.IsTouchable()) {
				AlertReset("Battle_0459");
			}
		}

		/// <summary>
		/// UIからアレアート画面を非表示
		/// </summary>
		protected override void HideAlert()
		{
			// The alert object may not exist if the press never produced one, hence the guard.
			if (_alertObject != null) {
				_alertObject.SetActive(false);
			}
		}

		
		/// <summary>
		/// 表示するリソースを引数のParentに、引数のisPlayerで呼び出す
		/// </summary>
		/// <param name='parent'>
		/// 表示する親
		/// </param>
		/// <param name='isPlayer'>
		/// Is player.
		/// </param>
		public override VfxBase LoadResources (Transform parent, bool isPlayer)
		{
			SequentialVfxPlayer seq = SequentialVfxPlayer.Create ();
			seq.Register (base.LoadResources (parent, isPlayer));
			
			// Panel creation is deferred to play after the base resources in the sequence.
			seq.Register (InstantVfx.Create(() => {
				GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomation_5");
				_infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomation_5"));
				_infomationUI.transform.parent = parent;
				// Position depends on which side the panel belongs to.
				_infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
				_infomationUI.GetComponent<WizardUIButton>().onPress.Add(new EventDelegate(ShowAlert));				//押したときにアレアード画面
				_infomationUI.GetComponent<WizardUIButton>().onRelease.Add(new EventDelegate(HideAlert));				//離した時にアレルト画面を非表示にする
				
				_label1 = _infomationUI.transform.FindChild("Label_1").gameObject.GetComponent<UILabel>();
				// The label shows "0" until the first count update.
				_label1.text = "0";
				_label1.gameObject.SetActive(true);

				List<GameObject> tempObj = new List<GameObject>();
				tempObj.Add(_infomationUI);
				UIManager.GetInstance().AttachAtlas(tempObj, true);
				// The panel stays hidden after the atlas is attached until ShowInfomation
				// activates it.
				_infomationUI.SetActive(false);
				
				//プレイヤー情報が取れているなら反映
				if (_player != null) {
					UpdateGraveCount(_player);
				}
			}));

			return seq;
		}
		
		/// <summary>
		/// ラベルのPlayerでのあれこれ
		/// </summary>
		/// <param name='player'>
		/// Player.
		/// </param>
		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);

			// 墓地にカードが送られたら、墓地にあるカードの枚数を表示させる
			player.OnAddCemeteryAfterEvent += () => {
				UpdateGraveCount(player);
				return NullVfx.GetInstance();
			};
			
			// ネクロマンスが来たときは、墓地の枚数を表示する
			player.OnNecromance += (cardBase, skill) => {
				UpdateGraveCount(player);
			};
		}

		/// <summary>
		/// 再開及び復帰処理
		/// </summary>
		public override void Recovery()
		{
			base.Recovery();
			
			// 画面内のイメージが消えることがあるので、非表示→表示するのを強制的に行う
			_infomationUI.SetActive(false);
			_infomationUI.SetActive(true);
		}

		
		/// <summary>
		/// 墓地の枚数を更新する
		/// </summary>
		/// <param name="player">Player.</param>
		private void UpdateGraveCount(BattlePlayerBase player)
		{
			// A null label means the LoadResources effect has not played yet.
			if (null == _label1)
			{
				// ラベルが作られる前にスキル発動が送られてきた可能性があるのでプレイヤー情報を保存しておく
				_player = player;
				return;
			}
			
			// タイミングで、反応の都合によりめんどくさくなっていくので、イミディエイトで
			player._battleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() => {
				int count = 0;
				// Cards are counted when the effect plays, not when it is queued; a cemetery
				// holding a class card plus three others shows "3".
				foreach(BattleCardBase card in player.CemeteryList)
				{
					//クラスじゃなかったらカウント
					if (!card.IsClass) 
					{
						++count; 
					}
				}
				_label1.text = count.ToString();
				_label1.gameObject.SetActive(true);
			}));
			
		}
	}
}
