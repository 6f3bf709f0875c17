/*
 * Connects the battle screen's menu and turn-end buttons and handles keyboard shortcuts for them.
 * Start registers the button handlers and caches the input manager. Update then polls each frame,
 * behind a series of gating checks: Escape opens the battle menu or closes a plain dialog, and
 * space ends the turn. When keyboard use is on, Update also routes arrows, Enter and cancel to the
 * battle menu or its setting and retire sub-dialogs. Two fields remember the highlighted button
 * across frames and are reset whenever a dialog closes.
 */
using UnityEngine;

public class BattleUIContainer : MonoBehaviour
{
    [SerializeField]
    public Wizard.BattleButtonControl ButtonControl;
    [SerializeField]
    Wizard.WizardUIButton BattleMenuBtn;
    [SerializeField]
    UIButton TurnEndBtn;

	[SerializeField]
	GameObject _battery;

    InputMgr _inputMgr;
    /// <summary>
    /// Highlighted entry of the battle menu for keyboard use; NONE means nothing is highlighted.
    /// </summary>
    SelectBattleMenu _selectBattleMenu = SelectBattleMenu.NONE;

    enum MenuDialogSelect
    {
        None = -1
        , Button1 = 0
        , ButtonClose = 1
    }
    MenuDialogSelect _menuDialogSelect = MenuDialogSelect.None;

    /// <summary>
    /// Retire, Setting and Return are 0 to 2, the range BattleMenuUpdate wraps within. On the
    /// dialog they map to Button2, Button1 and Button3 respectively.
    /// </summary>
    enum SelectBattleMenu
    {
        NONE = -1
        , Retire = 0
        , Setting = 1
        , Return = 2
    }

    public GameObject Battery
    {
        get { return _battery; }
    }

	void Start ()
    {
        // Clearing first leaves the menu handler as the only onPress listener.
        BattleMenuBtn.onPress.Clear();
        BattleMenuBtn.onPress.Add(new EventDelegate(() =>
        {
            ButtonControl.OnPressMenuBtn();
        }));

        // ウォッチバトル時にGM用(ProxyBattler)がターンエンドしてしまうのを防ぎます
        if (!GameMgr.GetIns().IsWatchBattle)
        {
            // In a watch battle this block is skipped, so TurnEndBtn keeps whatever onClick
            // listeners it already had.
            TurnEndBtn.onClick.Clear();
            TurnEndBtn.onClick.Add(new EventDelegate(() =>
            {
                // ターンエンドした時の処理
                ButtonControl.OnPressTurnEnd();
            }));
        }
        // Cached for the keyboard menu methods; Update itself fetches the input manager again
        // where it needs it.
        _inputMgr = GameMgr.GetIns().GetInputMgrIns();
	}

    void Update()
    {
        var uiMgr = UIManager.GetInstance();
        // Each check ends the frame early: a held left mouse button, another scene, loading,
        // fading, a disabled back key or a tutorial all suspend keyboard handling.
        if (Input.GetMouseButton(0)) return;
        if (uiMgr == null) return;
        if (!uiMgr.IsCurrentScene(UIManager.ViewScene.Battle)) return;
        if (uiMgr.isOpenLoading()) return;
        if (uiMgr.isFading()) return;
        if (!GameMgr.GetIns().GetInputMgrIns().isBackKeyEnable) return;
        if (BattleMgrBase.isTutorial) return;

        // Escape opens the menu only while the menu button is shown and no dialog is open. The
        // selection is reset so the new menu starts with nothing highlighted.
        if (BattleMenuBtn.gameObject.activeInHierarchy && BattleMenuBtn.isActiveAndEnabled && !uiMgr.isOpenDialog())
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _selectBattleMenu = SelectBattleMenu.NONE;
                ButtonControl.OnPressMenuBtn();
            }

			// ----space-shortcut----

            // 下段のボタンが有効な状態の時に、キーボードでターンエンドできるようにする
            if (   BattleMgrBase.UseKeyboardTurnEndSpaceShortcut
				&& GameMgr.GetIns().GetInputMgrIns().IsKeyboardSpace()
                && BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.TurnEndButtonUI.gameObject.activeInHierarchy
                && BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetEnableLabel
                && BattleMgrBase.GetIns().BattlePlayer.IsSelfTurn 
                && _inputMgr.KeyboardEnableControlSpace)
            {
                ButtonControl.OnPressTurnEnd();

                BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.LockOnKeyboardTurnEndOff();
            }

            // ----space-shortcut end---
        }
        else if (uiMgr.isOpenDialog())
        {
            if (!ButtonControl.IsSettingMenuOpen
                && !ButtonControl.IsRetireMenuOpen)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                    ButtonControl.HideBattleMenu();
            }
        }

        // Sub-dialogs are checked before the battle menu, so only one of them gets keyboard input
        // per frame.
        if (BattleMgrBase.UseKeyboard)
        {
            if (ButtonControl.IsSettingMenuOpen)
                MenuDialogUpdate(ButtonControl.SettingMenu);
            else if (ButtonControl.IsRetireMenuOpen)
                MenuDialogUpdate(ButtonControl.RetireMenu);
            else if (ButtonControl.IsBattleMenuOpen)
                BattleMenuUpdate();


        }
    }

    void BattleMenuUpdate()
    {
        if (_inputMgr.IsKeyboardCancel())
        {
            ButtonControl.HideBattleMenu();
            return;//早期returnにします
        }

        bool isSelected = false;
        if (_inputMgr.IsKeyboardUpArrow())//カーソル上
        {
            // The value moves by enum arithmetic. Up from NONE (-1) gives -2 and Down from NONE
            // gives Retire (0). Pressing both in one frame leaves it where it was.
            _selectBattleMenu--;
            isSelected = true;
        }
        if (_inputMgr.IsKeyboardDownArrow())// カーソル下
        {
            _selectBattleMenu++;
            isSelected = true;
        }
        if (isSelected)
        {
            // Wrapping: below Retire jumps to Return, above Return jumps to Retire. For example,
            // Up on Retire gives -1, which becomes Return.
            if (_selectBattleMenu < 0) _selectBattleMenu = SelectBattleMenu.Return;
            if (_selectBattleMenu > SelectBattleMenu.Return) _selectBattleMenu = SelectBattleMenu.Retire;

            DialogBase dialog = ButtonControl.BattleMenu;
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, (_selectBattleMenu == SelectBattleMenu.Setting));
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button2, (_selectBattleMenu == SelectBattleMenu.Retire));
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button3, (_selectBattleMenu == SelectBattleMenu.Return));
        }

        // Enter runs the highlighted action and resets the selection to NONE. The refresh below
        // then clears all three highlights. With NONE selected, Enter only clears highlights.
        if (_inputMgr.IsKeyboardEnter())
        {
            if (_selectBattleMenu == SelectBattleMenu.Retire)
            {
                ButtonControl.HideBattleMenu();
                ButtonControl.Retire();
                _selectBattleMenu = SelectBattleMenu.NONE;
            }
            if (_selectBattleMenu == SelectBattleMenu.Setting)
            {
                ButtonControl.HideBattleMenu();
                ButtonControl.Setting();
                _selectBattleMenu = SelectBattleMenu.NONE;
            }
            if (_selectBattleMenu == SelectBattleMenu.Return)
            {
                ButtonControl.HideBattleMenu();
                _selectBattleMenu = SelectBattleMenu.NONE;
            }
            DialogBase dialog = ButtonControl.BattleMenu;
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, (_selectBattleMenu == SelectBattleMenu.Setting));
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button2, (_selectBattleMenu == SelectBattleMenu.Retire));
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button3, (_selectBattleMenu == SelectBattleMenu.Return));
        }
    }
    void MenuDialogUpdate(DialogBase dialog)
    {
        // After cancel the method goes on, so the arrow and Enter checks below still run in this
        // frame against the dialog passed in.
        if (_inputMgr.IsKeyboardCancel())
        {
            if (ButtonControl.IsSettingMenuOpen)
                ButtonControl.HideSettingMenu();
            else if (ButtonControl.IsRetireMenuOpen)
                ButtonControl.HideRetireMenu();
            ButtonControl.ShowBattleMenu();
            _menuDialogSelect = MenuDialogSelect.None;
        }

        bool isSelected = false;
        if (_inputMgr.IsKeyboardLeftArrow()
    || _inputMgr.IsKeyboardRightArrow()
            )
        {
            // A toggle between the two buttons: from None or ButtonClose it goes to Button1, and
            // from Button1 to ButtonClose. The first arrow press therefore highlights Button1.
            _menuDialogSelect = (MenuDialogSelect)(_menuDialogSelect == MenuDialogSelect.Button1 ? MenuDialogSelect.ButtonClose : MenuDialogSelect.Button1);
            isSelected = true;
        }
        if (isSelected)
        {
            // １と閉じるしかないので、決めうちで良いかと
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, (_menuDialogSelect == MenuDialogSelect.Button1));
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.CloseButton, (_menuDialogSelect == MenuDialogSelect.ButtonClose));
        }

        if (_inputMgr.IsKeyboardEnter())
        {
            // Enter on the setting dialog always goes back to the battle menu whatever is
            // highlighted. The retire dialog confirms only when Button1 is highlighted and
            // otherwise returns to the menu.
            if (ButtonControl.IsSettingMenuOpen)
            {
                ButtonControl.HideSettingMenu();
                ButtonControl.ShowBattleMenu();
                _menuDialogSelect = MenuDialogSelect.None;
            }
            else if (ButtonControl.IsRetireMenuOpen)
            {
                if (_menuDialogSelect == MenuDialogSelect.Button1)
                {
                    ButtonControl.RetireConfirm();
                    ButtonControl.HideRetireMenu();
                }
                else
                {
                    ButtonControl.HideRetireMenu();
                    ButtonControl.ShowBattleMenu();
                }
                _menuDialogSelect = MenuDialogSelect.None;
            }
        }
    }
}
