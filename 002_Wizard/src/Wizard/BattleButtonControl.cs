/*
 * Handles the player's battle-screen buttons: turn end, keyword and buff panels, the battle menu,
 * retire and settings dialogs, and mulligan submit. Start caches the battle manager and the player
 * view, and most handlers use these fields, so Start must run first. Each dialog handler locks
 * touch on the player view and hooks OnClose to undo it. The open flags and IsRetire are shared
 * between handlers. They keep the retire and settings dialogs from opening together and stop the
 * battle menu from reopening after a retire.
 */
using UnityEngine;
using DG.Tweening;
using Wizard.Battle;
using Wizard;
using Wizard.Battle.EnumType;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Bounds;

namespace Wizard {
	public class BattleButtonControl : MonoBehaviour {
		/// <summary>
		/// Retire and Setting each check both the retire and setting flags, so only one of those
		/// two dialogs can be open at a time.
		/// </summary>
		private bool isBattleMenuOpen = false, isRetireMenuOpen = false, isSettingMenuOpen = false;
		public bool IsBattleMenuOpen {
			get {
				return isBattleMenuOpen;
			}
		}
		/// <summary>
		/// Once set, OnPressMenuBtn ignores presses, and closing the retire or settings dialog no
		/// longer reopens the battle menu.
		/// </summary>
		private bool IsRetire = false;

		private BattleMgrBase m_BtlMgrIns;
		private BattlePlayerView m_PBtlViewIns;

		/// <summary>
		/// When false, ShowBattleMenu disables only the first button slot of the menu dialog.
		/// </summary>
		public bool isBattleMenuOptionsButtonPressable = true;
		private DialogBase _battleMenu;
		public DialogBase BattleMenu {
			get {
				return _battleMenu;
			}
		}
		//リタイアコンフィグ
		private DialogBase _retireDialog;
		public bool IsRetireMenuOpen {
			get {
				return isRetireMenuOpen;
			}
		}
		public DialogBase RetireMenu {
			get {
				return _retireDialog;
			}
		}
		//設定コンフィグ
		private DialogBase _settingDialog;
		public bool IsSettingMenuOpen {
			get {
				return isSettingMenuOpen;
			}
		}
		public DialogBase SettingMenu {
			get {
				return _settingDialog;
			}
		}

		#region 初期設定

		/// <summary>
		/// Caches the battle manager singleton and the player's battle view for the handlers below.
		/// </summary>
		public void Start() {
			m_BtlMgrIns = BattleMgrBase.GetIns();
			m_PBtlViewIns = m_BtlMgrIns.BattlePlayer.PlayerBattleView;
		}
		#endregion

		#region ターンエンド
		/// <summary>
		/// While a touch action is running, it pauses and resumes the battle and returns without
		/// ending the turn.
		/// </summary>
		public void OnPressTurnEnd()
		{
			// Cancel dialog start
			if(m_BtlMgrIns.TouchControl.IsPerformingAction()){
				m_BtlMgrIns.Pause();
				m_BtlMgrIns.Resume();
				return;
			}
			// Cancel dialog end

			bool isConfirmTurnEnd = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_TURN_END);
			// For example, with the confirm preference on but CanPlayerEndTurnImmediately true,
			// the turn ends without a dialog.
			if (m_PBtlViewIns.CanPlayerEndTurnImmediately || ! isConfirmTurnEnd) {
				TurnEndConfirm();
			} else {
				// Touch stays locked until the confirmation dialog, which gets this object as its
				// target, is answered.
				m_PBtlViewIns.SetTouchable(false);
				m_PBtlViewIns.ShowTurnEndDialoge(gameObject);
			}
		}

		private void TurnEndConfirm()
		{
			// Queues the VFX returned by PlayerTurnEnd(false) so the turn end plays in order with
			// other sequential effects.
			m_BtlMgrIns.VfxMgr.RegisterSequentialVfx (m_BtlMgrIns.OperateMgr.PlayerTurnEnd(false));
		}
		#endregion

		#region キーワード
		/// <summary>
		/// Builds the keyword panel from the UILabel on the pressed object.
		/// </summary>
		public void OnPressKeyBtn(UnityEngine.GameObject g) {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			m_PBtlViewIns.SetTouchable(false);
			DialogBase diag = m_PBtlViewIns.CreateKeyPanel(g.GetComponent<UILabel>());
			// A null panel has no OnClose, so touch must be restored here or the view would stay
			// locked.
			if (diag != null) {
				diag.OnClose += delegate() {
					m_PBtlViewIns.SetTouchable(true);
				};
			}
			else {
				m_PBtlViewIns.SetTouchable(true);
			}
		}
		#endregion

		#region バフ・デバフ
		/// <summary>
		/// Same flow as OnPressKeyBtn, but the buff panel ignores the pressed object.
		/// </summary>
		public void OnPressBuffBtn(UnityEngine.GameObject g) {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			m_PBtlViewIns.SetTouchable(false);
			DialogBase diag = m_PBtlViewIns.CreateBuffPanel();
			if (diag != null) {
				diag.OnClose += delegate() {
					m_PBtlViewIns.SetTouchable(true);
				};
			}
			else {
				m_PBtlViewIns.SetTouchable(true);
			}
		}
		/// <summary>
		/// This parameterless overload shows the key panel with index 2 instead of creating a
		/// dialog.
		/// </summary>
		public void OnPressBuffBtn() {
			m_PBtlViewIns.ShowKeyPanel(2);
		}
		public void KeyPanelCancel() {
			m_PBtlViewIns.HideKeyPanel();
		}
		#endregion

		#region メニュー
		public void OnPressMenuBtn()
		{
			// Presses are ignored while a menu is open, after the battle ends, or after a retire.
			if (m_PBtlViewIns.IsMenuOpen == false && m_BtlMgrIns.IsBattleEnd == false && IsRetire == false) {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				ShowBattleMenu();
			}
		}

		/// <summary>
		/// Pause then Resume runs before touch is locked and the menu is marked open. OnClose
		/// clears both.
		/// </summary>
		public void ShowBattleMenu()
		{
			m_BtlMgrIns.Pause();
			m_BtlMgrIns.Resume();
			m_PBtlViewIns.SetTouchable(false);
			m_PBtlViewIns.IsMenuOpen = true;

			DialogBase diag = m_PBtlViewIns.CreateBattleMenu();
			// Passes this object with the names Setting and Retire, which match methods of this
			// class.
			diag.SetReturnMsg(gameObject, "Setting", "Retire", "", "");
			diag.OnClose += delegate() {
				m_PBtlViewIns.IsMenuOpen = false;
				m_PBtlViewIns.SetTouchable(true);
			};

			if(! isBattleMenuOptionsButtonPressable){
				diag.SetButtonDisable(true, false, false, false); //第3引数は、マルチ開始時にリタイアボタンを消さないため
			}

			// The BattleMenu prefab is parented under this object and attached to the dialog
			// before it is displayed.
			GameObject menu = (GameObject)Instantiate(Resources.Load("Prefab/UI/Menu/BattleMenu"));
			menu.transform.parent = this.transform;
			diag.SetObj(menu);
			menu.GetComponent<BattleMenuMgr>().DisplayBattleMenu();
			// Kept so HideBattleMenu can close this dialog later.
			_battleMenu = diag;
		}

		public void HideBattleMenu()
		{
			if (_battleMenu != null) {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
				_battleMenu.Close();
			}
		}

		#endregion

		#region リタイア
		public void Retire()
		{
			if (! isRetireMenuOpen && ! isSettingMenuOpen) {
				isRetireMenuOpen = true;
				DialogBase diag = m_PBtlViewIns.ShowRetireConfirmPanel();
				// Touch is restored only when the menu reopens. isRetireMenuOpen is cleared in
				// every case.
				diag.OnClose += delegate() {
					if (m_BtlMgrIns.IsBattleEnd == false && IsRetire == false) {
						ShowBattleMenu();
						m_PBtlViewIns.SetTouchable(true);
					}
					isRetireMenuOpen = false;
				};
				diag.SetReturnMsg(gameObject, "RetireConfirm", "", "", "");
				m_PBtlViewIns.SetTouchable(false);
				_retireDialog = diag;
			}
		}

		/// <summary>
		/// Dropping the reference makes a second call do nothing.
		/// </summary>
		public void HideRetireMenu()
		{
			if (_retireDialog != null) {
				_retireDialog.Close();
				_retireDialog = null;
			}
		}

		public void RetireConfirm()
		{
			// When watching a battle, only the flag is set and no retire is played.
			if(GameMgr.GetIns().IsWatchBattle) {
				IsRetire = true;
				return;
			}
			if (BattleMgrBase.GetIns().BattlePlayer.Class.IsDead || BattleMgrBase.GetIns().BattleEnemy.Class.IsDead) {
				return; // 味方か敵のどちらかが死んでいるとリタイアできない
			}

			// The menu button is hidden before PlayRetire starts.
			BattleMgrBase.GetIns().MenuButtonObject.SetActive(false);
			BattleMgrBase.GetIns().PlayRetire();
			IsRetire = true;
		}
		#endregion

		#region 録画
		public void Recording() {
		}
		#endregion

		#region 設定
		/// <summary>
		/// Uses the same guard as Retire. Unlike Retire, it does not lock touch itself, and its
		/// OnClose restores touch whether or not the menu reopens.
		/// </summary>
		public void Setting()
		{
			if (! isRetireMenuOpen && ! isSettingMenuOpen) {
				isSettingMenuOpen = true;
				DialogBase diag = m_PBtlViewIns.CreateBattleSetting();
				diag.OnClose += delegate() {
					if (m_BtlMgrIns.IsBattleEnd == false && IsRetire == false) {
						ShowBattleMenu();
					}
					isSettingMenuOpen = false;
					m_PBtlViewIns.SetTouchable(true);
				};
				diag.SetReturnMsg(gameObject, "", "", "", "");
				_settingDialog = diag;
			}
		}

		/// <summary>
		/// Like HideRetireMenu, clearing the reference makes a repeat call do nothing.
		/// </summary>
		public void HideSettingMenu()
		{
			if (_settingDialog != null) {
				_settingDialog.Close();
				_settingDialog = null;
			}
		}
		#endregion

		/// <summary>
		/// Forwards the mulligan submit to the battle manager cached in Start.
		/// </summary>
		public void OnPressMulliganSubmit()
		{
			m_BtlMgrIns.MulliganSubmit();
		}
	}
}
