/*
 * Keyboard control for battles, called from Wait while keyboard mode is on. KeyboardWait handles
 * input in priority order: an open turn-end or evolve popup with a button cursor, the battle log,
 * loss of control, then skill target selection through KeyboardSkillSelectWait, and finally the
 * arrow keys. The arrows move a cursor through three lists (own hand, own class-and-field, enemy
 * class-and-field), where an index equal to the list length stands for the turn-end button. Enter
 * attacks with the selected own field card, evolves when the evolve frame has focus, or ends the
 * turn; the evolve key runs KeyboardEvolve, which fills target lists from the card's evolution
 * skills. The cursor is described by shared fields (_keyboardSelectCard, the focus flags,
 * _selectKeyboardDisplay) that KeyboardCancel and KeyboardCancelSpell reset together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Cute;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Touch;
using Wizard.Battle.UI;
public partial class OldTouchControl
{
    // ここにキーボードモード

    private enum KeyboardSpellTarget
    {
        /// <summary>
        /// Numeric order matters: up/down in KeyboardSkillSelectWait compare values to step
        /// PlayerClass → PlayerField → EnemyField → EnemyClass; PlayerHand sits above them all and
        /// is entered only from InitializeFirstSpellTargetCard.
        /// </summary>
        None = -1,
        PlayerClass = 0,
        PlayerField,
        EnemyField,
        EnemyClass,
        PlayerHand,
    }

    VfxBase KeyboardWait(bool isZoomHand)
    {
        // Constant true, used with XOR to toggle the detail-window flag.
        bool isKeyboard = true;


        if (!_battleMgr._isKeyboardEnable)
        {
            return NullVfx.GetInstance();
        }

        // An open popup dialog takes all key input.
        if (KeyboardDialogWait())
        {
            return NullVfx.GetInstance();
        }

        // Cooldown for the battle log key.
        if (_keyboardBattleLogWaitTime > 0f)
        {
            _keyboardBattleLogWaitTime -= Time.deltaTime;
        }

        //BattleLogが開かれているときは、キーボードが無効になってしまうので、別途ここにロジックを用意する
        if (BattleLogManager.GetInstance().IsOpen && _keyboardBattleLogWaitTime <= 0f)
        {
            // On the first frame the log is open, the battle cursor is cleared once.
            if (!_isInitializeBattleLog)
            {
                KeyboardCancel();
                _isInitializeBattleLog = true;
            }
            // The log key or cancel closes the log and starts the cooldown; otherwise arrows
            // scroll it.
            if (m_InputMgrIns.IsKeyboardBattleLog() || m_InputMgrIns.IsKeyboardCancel())
            {
                BattleLogManager.GetInstance().HideLog();
                _keyboardBattleLogWaitTime = KEYBOAD_BATLLE_LOG_WAIT_TIME;
            }
            else
            {
                KeyboardBattleLogWait();
            }
            return NullVfx.GetInstance();
        }

        // Re-armed so the next log opening clears the cursor again.
        _isInitializeBattleLog = false;

        // The space turn-end shortcut only clears the keyboard cursor in this method.
        if (BattleMgrBase.UseKeyboardTurnEndSpaceShortcut && m_InputMgrIns.IsKeyboardSpace())
        {
            KeyboardCancel();
            return NullVfx.GetInstance();
        }

        // While control is blocked, no key is read.
        if (!m_PlayerBtlViewIns.IsTouchable())
        {//操作不能なら処理しない
            if (_isKeyboardOldTouchable && !m_PlayerBtlViewIns.isSpellSelect())
            {
                // カードを浮かしているときに操作不能になるとキーボードガイドが残ってしまうため、リセットしている
                KeyboardCancel();
            }
            return NullVfx.GetInstance();
        }

        var uiManager = UIManager.GetInstance();
        if (uiManager.isOpenDialog() || uiManager.isFading())
        { // 画面遷移しようとしている場合キャンセルする
            KeyboardCancel();
            return NullVfx.GetInstance();
        }

        // Once a detail panel is open for any reason, keyboard moves keep showing detail for the
        // new card.
        if (m_PlayerBtlViewIns.isDetailOn() && !_isKeyboardDetailWindow)
        {
            // 詳細から別のカードに移る時にも詳細情報を出したままにしたい
            _isKeyboardDetailWindow = true;
        }

        // After an evolved card lands, the cursor returns to it on the own field, with either full
        // detail or the select effect depending on the detail flag.
        if (m_PlayerBtlViewIns._isEvolutionCardLanding)
        {
            m_PlayerBtlViewIns._isEvolutionCardLanding = false;
            if (_keyboardEvolveCard != null)
            {
                if (_isKeyboardDetailWindow)
                {
                    m_PlayerBtlViewIns.HideDetailPanel();
                    StartOpenHandDetail(_keyboardEvolveCard, false);
                }
                else
                {
                    m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
                    m_PlayerBtlViewIns.DetailPanelSelectEffectOn(_keyboardEvolveCard);
                }
                SetKeyboardSelectCard(_keyboardEvolveCard, true, false);
                _keyboardEvolveCard = null;
            }
        }

        //死んだときにnullする処理がないので、死んだ時に前回のカードが選択されてキーボードカーソルがズレるときがあったので、ここで対処している
        if (_keyboardLastFocus != null && _keyboardLastFocus.IsDead)
        {
            // Index reset so the cursor does not jump to a neighbour of the dead card.
            _keyboardSelectCard = -1;
        }

        // A dead cursor card is dropped.
        if (_selectKeyboardDisplay != null && _selectKeyboardDisplay.IsDead)
        {
            _selectKeyboardDisplay = null;
        }

        // When the view reports the attacking card, the cursor is re-synced to it on the own field
        // and its select effect turned on.
        if (_selectKeyboardDisplay != null && _selectKeyboardDisplay == m_PlayerBtlViewIns._keyboardAttackCard)
        {
            SetKeyboardSelectCard(_selectKeyboardDisplay, true, false);
            m_PlayerBtlViewIns.DetailPanelSelectEffectOn(_selectKeyboardDisplay);
            m_PlayerBtlViewIns._keyboardAttackCard = null;
        }

        // During skill selection only the target-selection keys apply.
        if (m_PlayerBtlViewIns.isSpellSelect())
        {
            return KeyboardSkillSelectWait();
        }
        // Target indices are cleared as soon as selection ends, releasing the lock-on first.
        if (_keyboardSkillTargetList.Count > 0)
        {
            // 消さないとデストロイされたオブジェクトを参照する形になってしまうので、とても重要な処理
            m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
            _keyboardSkillTargetList.Clear();
        }

        // Right and left move within the current list; both drop evolve-frame focus.
        if (m_InputMgrIns.IsKeyboardRightArrow())
        {
            _isKeyboardFocusEvolve = false;
            KeyboardChangeSelectTarget(false, isZoomHand);
        }
        if (m_InputMgrIns.IsKeyboardLeftArrow())
        {
            _isKeyboardFocusEvolve = false;
            KeyboardChangeSelectTarget(true, isZoomHand);
        }
        // Up with no cursor goes to the hand if it has cards; otherwise it climbs one area: hand →
        // own field → enemy field, skipping fields with no keyboard target. isChange stops a
        // single press from climbing twice.
        if (m_InputMgrIns.IsKeyboardUpArrow())
        {
            bool isChange = false;
            _isKeyboardFocusEvolve = false;

            if (_isKeyboardDetailWindow)
            {
                _battleMgr.m_DetailMgr.m_DetailPanelControl.HideKeyboardSelectEvolveFrame();
            }

            // カーソルが表示されていない時
            if (_selectKeyboardDisplay == null)
            {
                _isKeyboardFocusPlayCard = false;
                _isKeyboardFocusEnemyCard = false;
                if (this.BattlePlayer.HandCardList.Count > 0)
                {
                    isChange = true;
                }
            }
            // 自分の場札にキーボード対象があれば
            if (!_isKeyboardFocusPlayCard && HasKeyboardInFieldCard(this.BattlePlayer.ClassAndInPlayCardList) && !isChange)
            {
                _isKeyboardFocusPlayCard = true;
                isChange = true;
            }
            // 相手の場札にキーボード対象があれば
            else if (!_isKeyboardFocusEnemyCard && HasKeyboardInFieldCard(this.BattleEnemy.ClassAndInPlayCardList) && !isChange)
            {
                _isKeyboardFocusEnemyCard = true;
                isChange = true;
            }

            if (isChange)
            {
                KeyboardChangeSelectArea(isZoomHand);
            }
        }
        // Down with no cursor picks the hand, else the own field, else the enemy field; from the
        // enemy field it goes to the own field or the hand, and from the own field to the hand.
        if (m_InputMgrIns.IsKeyboardDownArrow())
        {
            bool isChange = false;

            _isKeyboardFocusEvolve = false;


            if (_isKeyboardDetailWindow)
            {
                _battleMgr.m_DetailMgr.m_DetailPanelControl.HideKeyboardSelectEvolveFrame();
            }

            if (_selectKeyboardDisplay == null)
            {
                _isKeyboardFocusPlayCard = false;
                _isKeyboardFocusEnemyCard = false;
                if (this.BattlePlayer.HandCardList.Count > 0)
                {
                    isChange = true;
                }
                else if (HasKeyboardInFieldCard(this.BattlePlayer.ClassAndInPlayCardList))
                {
                    _isKeyboardFocusPlayCard = true;
                    isChange = true;
                }
                else if (HasKeyboardInFieldCard(this.BattleEnemy.ClassAndInPlayCardList))
                {
                    _isKeyboardFocusEnemyCard = true;
                    isChange = true;
                }
            }

            // 相手の場のカードを選択している時は、自分の場か手札に移る
            if (_isKeyboardFocusEnemyCard && !isChange)
            {
                if (HasKeyboardInFieldCard(this.BattlePlayer.ClassAndInPlayCardList))
                {
                    _isKeyboardFocusEnemyCard = false;
                    _isKeyboardFocusPlayCard = true;
                    isChange = true;
                }
                else if (this.BattlePlayer.HandCardList.Count > 0)
                {
                    _isKeyboardFocusEnemyCard = false;
                    _isKeyboardFocusPlayCard = false;
                    isChange = true;
                }
            }
            // 自分の場のカードを選択している時は、手札に移る
            else if (_isKeyboardFocusPlayCard && !isChange && this.BattlePlayer.HandCardList.Count > 0)
            {
                _isKeyboardFocusEnemyCard = false;
                _isKeyboardFocusPlayCard = false;
                isChange = true;
            }

            if (isChange)
            {
                KeyboardChangeSelectArea(isZoomHand);
            }
        }
        // Shift toggles between the full detail panel and the lighter select effect for the cursor
        // card; it does nothing while skill selection is shown.
        if (m_InputMgrIns.IsKeyboardShift() && !m_PlayerBtlViewIns.isSpellSelect())
        {
            _isKeyboardDetailWindow ^= isKeyboard;
            _isKeyboardFocusEvolve = false;

            if (_isKeyboardDetailWindow)
            {
                _battleMgr.m_DetailMgr.m_DetailPanelControl.HideKeyboardSelectEvolveFrame();
            }

            if (_selectKeyboardDisplay != null)
            {
                if (_isKeyboardDetailWindow)
                {
                    m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
                    StartOpenHandDetail(_selectKeyboardDisplay, false);
                }
                else
                {
                    m_PlayerBtlViewIns.HideDetailPanel();
                    m_PlayerBtlViewIns.DetailPanelSelectEffectOn(_selectKeyboardDisplay);
                }
            }
        }
        // The evolve key on an own evolvable field card either evolves at once (shortcut setting)
        // or opens detail with the evolve frame focused, so Enter confirms.
        if (m_InputMgrIns.IsKeyboardEvolve())
        {
            // 進化キーで進化させたり、進化処理ができるようにする
            if (_selectKeyboardDisplay != null 
                && _selectKeyboardDisplay.IsOnField 
                && _selectKeyboardDisplay.IsPlayer 
                && _battleMgr.CanEvolve(_selectKeyboardDisplay))
            {
                _battleMgr.m_DetailMgr.m_DetailPanelControl.HideKeyboardSelectEvolveFrame();
                if (_selectKeyboardDisplay != null && _selectKeyboardDisplay.IsOnField)
                {
                    if (BattleMgrBase.UseKeyboardEvolutionShortcut)
                    {
                        return KeyboardEvolve();
                    }
                    else // 詳細カードの操作ボタンだけの場合
                    {
                        if (!m_PlayerBtlViewIns.isDetailOn())
                        {
                            m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
                            StartOpenHandDetail(_selectKeyboardDisplay, false);
                        }
                        _battleMgr.m_DetailMgr.m_DetailPanelControl.ShowKeyboardSelectEvolveFrame();
                        _isKeyboardDetailWindow = true; // 操作枠が見えている間は表示させ続ける
                        _isKeyboardFocusEvolve = true;
                    }
                }
            }
        }

        // Enter acts only on the player's own turn.
        if (m_InputMgrIns.IsKeyboardEnter() && this.BattlePlayer.IsSelfTurn)
        { // 自分のターン中のみ
            if (_isKeyboardFocusEvolve)
            {
                // With the evolve frame focused, Enter evolves the cursor card.
                return KeyboardEvolve();
            }
            // カードの選択ではなく、ターンエンドボタンを選択している
            BattleCardBase[] cardList = getFocusKeyboardCardList();
            // An index equal to the list length means the turn-end button is selected.
            if (cardList.Length == _keyboardSelectCard)
            {
                bool shouldConfirmTurnEnd = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_TURN_END); // ターンエンド確認するかどうか (オプション)
                // The turn ends directly when it can end at once or confirmation is off; otherwise
                // the button control is told to start the confirmation path.
                if (m_PlayerBtlViewIns.CanPlayerEndTurnImmediately || !shouldConfirmTurnEnd)
                {
                    // TurnEndButton.csにそのままにいけばいい(PushEndTurnButtonにいく)
                    m_PlayerBtlViewIns.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
                    _isKeyboardFocusEnemyCard = false;
                    _isKeyboardFocusPlayCard = false;
                    // ターンエンドをしたら今まで参照していたカードが存在しなくなるので初期化
                }
                else
                {
                    // OnPressTurnEndを呼ばせる
                    var button = _battleMgr.m_BtlUIContainer.GetComponent<BattleUIContainer>().ButtonControl;
                    if (button != null)
                    {
                        button.SendMessage("OnPressTurnEnd");
                    }
                }

                // The selection is dropped after a turn-end request.
                _keyboardSelectCard = -1; // 選択していたカードをお手放ししとく
                m_PlayerBtlViewIns.LockOnKeyboardTurnEndOff();
            }
            else if (_selectKeyboardDisplay != null && _selectKeyboardDisplay.IsPlayer)
            {
                // 自分の攻撃可能なやつ出なければ
                PanelMgr.BattleAlertType alertType = KeyboardAttackAlertType(_selectKeyboardDisplay);
                // An own card that cannot attack shows the matching alert and stops here.
                if (alertType != PanelMgr.BattleAlertType.None)
                {
                    this.BattlePlayer.PlayerBattleView.ShowAlert(alertType, false, null); // 注意表示
                    return NullVfx.GetInstance();
                }
                if (_isKeyboardDetailWindow)
                {
                    m_PlayerBtlViewIns.HideDetailPanel();
                }
                else
                {
                    m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
                }
                _isKeyboardDetailWindow = false;
                _isKeyboardFocusEnemyCard = false; // 攻撃したら相手のカードはとりあえずお手放し

                // Only a field card that can attack starts keyboard attack targeting (the last
                // argument is true); hand cards pass the alert check but nothing starts.
                if (_selectKeyboardDisplay.IsOnField && _selectKeyboardDisplay.Attackable)
                {
                    AttackTargetSelectTouchProcessor attackTargetSelectTouchProcessor = new AttackTargetSelectTouchProcessor(_battleMgr, _selectKeyboardDisplay, m_InputMgrIns, _predictionVfxMgr, OnFocusAttackTarget, OnUnfocusAttackTarget, true);
                    return RegisterTouchProcessor(attackTargetSelectTouchProcessor);
                }
            }
        }

        // Opens the battle log, subject to the cooldown.
        if (m_InputMgrIns.IsKeyboardBattleLog() && _keyboardBattleLogWaitTime <= 0f)
        {
            BattleLogManager.GetInstance().ShowLog();
            _keyboardBattleLogWaitTime = KEYBOAD_BATLLE_LOG_WAIT_TIME;
        }

        // Class info is shown only while the key is held, and hidden again on release; the enemy's
        // info UI is optional.
        if (m_InputMgrIns.IsKeyboardClassInfomation() && !_isKeyboardEnableClassInfomation)
        {
            // キーを押している間だけ情報を表示する
            _isKeyboardEnableClassInfomation = true;
            this.BattlePlayer._classInfomationUI.GetInfomationUI().SendMessage("OnPress", true);
            if (this.BattleEnemy._classInfomationUI != null && this.BattleEnemy._classInfomationUI.GetInfomationUI() != null)
            {
                this.BattleEnemy._classInfomationUI.GetInfomationUI().SendMessage("OnPress", true);
            }
        }
        else if (!m_InputMgrIns.IsKeyboardClassInfomation() && _isKeyboardEnableClassInfomation)
        {
            _isKeyboardEnableClassInfomation = false;
            this.BattlePlayer._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false);
            if (this.BattleEnemy._classInfomationUI != null && this.BattleEnemy._classInfomationUI.GetInfomationUI() != null)
            {
                this.BattleEnemy._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false);
            }
        }

        // The emote key hides zoomed hands, clears the cursor and starts an emotion processor in
        // keyboard mode.
        if (m_InputMgrIns.IsKeyboardEmotion())
        {
            // エモート
            if (isZoomHand)
            {
                _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.HideHand());
                _battleMgr.VfxMgr.RegisterImmediateVfx(m_OpponentBattleView.HideHand());
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
            }
            KeyboardCancel();
            EmotionTouchProcessor emoteTouchProcessor = new EmotionTouchProcessor(this.BattlePlayer.PlayerEmotion, _battleMgr.BattleResourceMgr, _battleMgr.TouchControl, m_InputMgrIns, _emotionVfxMgr, isKeyboard: true);
            return RegisterTouchProcessor(emoteTouchProcessor);
        }
        // Cancel clears the cursor and hides zoomed hands.
        if (m_InputMgrIns.IsKeyboardCancel())
        {
            KeyboardCancel();
            if (isZoomHand)
            {
                _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.HideHand());
                _battleMgr.VfxMgr.RegisterImmediateVfx(m_OpponentBattleView.HideHand());
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
            }
        }

        return NullVfx.GetInstance();
    }

    private bool HasKeyboardInFieldCard(List<BattleCardBase> cardList)
    {
        bool isPlayer = true;
        // Count > 1 because index 0 is the class; true if any card sits in a slot the view accepts
        // as a keyboard field slot (isPlayer is a constant true).
        return cardList.Count > 1 && cardList.Any(c => m_PlayerBtlViewIns.IsKeyboardFieldCard(c.BattleCardView.Transform.parent.name) == isPlayer);
    }

    /// <summary>
    /// 攻撃できない時の警告の種類を返す
    /// </summary>
    /// <param name="attackCard"></param>
    /// <returns></returns>
    public static PanelMgr.BattleAlertType KeyboardAttackAlertType(BattleCardBase attackCard)
    {
        // Like GetCannotAttackAlertType but hand cards give no message, a unit with both
        // cannot-attack flags gets the generic alert, and the final fallback is no message.
        if (!attackCard.IsSelfTurn || attackCard.IsInHand)
        {
            return PanelMgr.BattleAlertType.None; // 相手のターン中や手札のカードはメッセージを出さない
        }
        if (!attackCard.IsUnit || (attackCard.IsCantAttack && attackCard.IsCantAttackClass))
        {
            return PanelMgr.BattleAlertType.CannotAttackGeneric;
        }
        if (attackCard.AttackableCount <= 0)
        {
            return PanelMgr.BattleAlertType.AlreadyAttackedThisTurn;
        }
        if (attackCard.IsSummonDrunkenness)
        {
            return PanelMgr.BattleAlertType.CannotAttackOnSameTurn;
        }
        return PanelMgr.BattleAlertType.None;
    }

    private void KeyboardBattleLogWait()
    {
        // Up/down step the log selection by one entry, left/right by five.
        if (m_InputMgrIns.IsKeyboardUpArrow())
        {
            BattleLogManager.GetInstance().KeyboardSelectBack(1);
        }
        if (m_InputMgrIns.IsKeyboardDownArrow())
        {
            BattleLogManager.GetInstance().KeyboardSelectNext(1);
        }
        if (m_InputMgrIns.IsKeyboardLeftArrow())
        {
            BattleLogManager.GetInstance().KeyboardSelectBack(5);
        }
        if (m_InputMgrIns.IsKeyboardRightArrow())
        {
            BattleLogManager.GetInstance().KeyboardSelectNext(5);
        }

    }

    private bool KeyboardDialogWait()
    {
        // Only the first turn-end or evolve popup in the list is handled; with no popups the
        // dialog cursor resets.
        if (m_PlayerBtlViewIns.GetPopupPanelList.Count > 0)
        {
            var popupPanelList = m_PlayerBtlViewIns.GetPopupPanelList;
            for (int i = 0; i < popupPanelList.Count; i++)
            {
                var item = popupPanelList[i].item;
                if (item == BattlePlayerView.BattleDialogItem.TurnEnd)
                {
                    KeyboardTurnEndDialogWait(popupPanelList[i]);
                    return true;
                }
                else if (item == BattlePlayerView.BattleDialogItem.Evol)
                {
                    KeyboardEvolveDialogWait(popupPanelList[i]);
                    return true;
                }
            }
        }
        else
        {
            _selectDialogNumber = DIALOG_BUTTON_NONE;
        }

        return false;
    }

    private void KeyboardTurnEndDialogWait(BattlePlayerView.BattleDialog dialog)
    {
        if (m_InputMgrIns.IsKeyboardCancel())
        {
            dialog.dialog.CloseWithoutSelect();
            _selectDialogNumber = DIALOG_BUTTON_NONE;
            return;
        }
        if (m_InputMgrIns.IsKeyboardRightArrow())
        {
            // Right cycles Close → Button2 → Button1 → Close: from Close, 3 − 1 = 2 is the skipped
            // value and becomes Button2; from Button1, −1 wraps to Close. With no cursor it starts
            // on Button2.
            _selectDialogNumber = _selectDialogNumber == DIALOG_BUTTON_NONE ? DIALOG_BUTTON_2 : _selectDialogNumber - 1;
            if (_selectDialogNumber < DIALOG_BUTTON_1)
            {
                _selectDialogNumber = DIALOG_BUTTON_CLOSE;
            }
            if (_selectDialogNumber == DIALOG_BUTTON_3)
            { // こっちは存在しない
                _selectDialogNumber = DIALOG_BUTTON_2;
            }
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, _selectDialogNumber == DIALOG_BUTTON_1);
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button2, _selectDialogNumber == DIALOG_BUTTON_2);
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.CloseButton, _selectDialogNumber == DIALOG_BUTTON_CLOSE);
        }
        if (m_InputMgrIns.IsKeyboardLeftArrow())
        {
            // Left cycles Button1 → Button2 → Close → Button1: Button2 + 1 = 2 is skipped to
            // Close, and Close + 1 = 4 wraps to Button1.
            _selectDialogNumber = _selectDialogNumber == DIALOG_BUTTON_NONE ? DIALOG_BUTTON_1 : _selectDialogNumber + 1;
            if (_selectDialogNumber > DIALOG_BUTTON_CLOSE)
            {
                _selectDialogNumber = DIALOG_BUTTON_1;
            }
            if (_selectDialogNumber == DIALOG_BUTTON_3)
            { // こっちは存在しない
                _selectDialogNumber = DIALOG_BUTTON_CLOSE;
            }
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, _selectDialogNumber == DIALOG_BUTTON_1);
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button2, _selectDialogNumber == DIALOG_BUTTON_2);
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.CloseButton, _selectDialogNumber == DIALOG_BUTTON_CLOSE);
        }
        if (m_InputMgrIns.IsKeyboardEnter())
        {
            // Enter on Button1 confirms the turn end through the button control; Enter on anything
            // else, including no selection, closes without choosing.
            if (_selectDialogNumber == DIALOG_BUTTON_1)
            {
                _battleMgr.m_BtlUIContainer.GetComponent<BattleUIContainer>().ButtonControl.SendMessage("TurnEndConfirm");
                _selectDialogNumber = DIALOG_BUTTON_NONE;
            }
            else
            {
                dialog.dialog.CloseWithoutSelect();
                _selectDialogNumber = DIALOG_BUTTON_NONE;
            }
        }
    }

    private void KeyboardEvolveDialogWait(BattlePlayerView.BattleDialog dialog)
    {
        if (m_InputMgrIns.IsKeyboardCancel())
        {
            dialog.dialog.CloseWithoutSelect();
            _selectDialogNumber = DIALOG_BUTTON_NONE;
            return;
        }
        if (m_InputMgrIns.IsKeyboardRightArrow())
        {
            // This dialog has only Button1 and Close, so right toggles between them: Button1 − 1
            // wraps to Close, and Close − 1 = 2 becomes Button1.
            _selectDialogNumber = _selectDialogNumber == DIALOG_BUTTON_NONE ? DIALOG_BUTTON_1 : _selectDialogNumber - 1;
            if (_selectDialogNumber < DIALOG_BUTTON_1)
            {
                _selectDialogNumber = DIALOG_BUTTON_CLOSE;
            }
            if (_selectDialogNumber == DIALOG_BUTTON_3)
            {
                _selectDialogNumber = DIALOG_BUTTON_1;
            }
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, _selectDialogNumber == DIALOG_BUTTON_1);
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.CloseButton, _selectDialogNumber == DIALOG_BUTTON_CLOSE);
        }
        if (m_InputMgrIns.IsKeyboardLeftArrow())
        {
            // Left also toggles: Button1 + 1 = 1 is replaced by Close, and Close + 1 = 4 wraps to
            // Button1.
            _selectDialogNumber = _selectDialogNumber == DIALOG_BUTTON_NONE ? DIALOG_BUTTON_1 : _selectDialogNumber + 1;
            if (_selectDialogNumber > DIALOG_BUTTON_CLOSE)
            {
                _selectDialogNumber = DIALOG_BUTTON_1;
            }
            if (_selectDialogNumber == DIALOG_BUTTON_2)
            {
                _selectDialogNumber = DIALOG_BUTTON_CLOSE;
            }
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, _selectDialogNumber == DIALOG_BUTTON_1);
            dialog.dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.CloseButton, _selectDialogNumber == DIALOG_BUTTON_CLOSE);
        }
        if (m_InputMgrIns.IsKeyboardEnter())
        {
            // Enter on Button1 sends a click to the dialog's first button; anything else closes
            // it.
            if (_selectDialogNumber == DIALOG_BUTTON_1)
            {
                dialog.dialog.button1.SendMessage("OnClick");
                _selectDialogNumber = DIALOG_BUTTON_NONE;
            }
            else
            {
                dialog.dialog.CloseWithoutSelect();
                _selectDialogNumber = DIALOG_BUTTON_NONE;
            }
        }
    }

    private void KeyboardCancel()
    {
        // Resets every part of the keyboard cursor: evolve frame, held class info, detail and
        // select effect, turn-end lock-on, indices and focus flags.
        if (_isKeyboardFocusEvolve)
        {
            _battleMgr.m_DetailMgr.m_DetailPanelControl.HideKeyboardSelectEvolveFrame();
        }

        // ここでInfomation_UIキーボードを解除した方が無駄なくていいと思い
        if (_isKeyboardEnableClassInfomation)
        {
            _isKeyboardEnableClassInfomation = false;
            this.BattlePlayer._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false);
            if (this.BattleEnemy._classInfomationUI != null && this.BattleEnemy._classInfomationUI.GetInfomationUI() != null)
            {
                this.BattleEnemy._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false);
            }
        }

        m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
        HideDetailPanel();

        m_PlayerBtlViewIns.LockOnKeyboardTurnEndOff();

        _keyboardSelectCard = -1;
        _isKeyboardFocusEnemyCard = false;
        _isKeyboardFocusPlayCard = false;
        _selectKeyboardDisplay = null;
        _isKeyboardDetailWindow = false;
        _isKeyboardFocusEvolve = false;

        _keyboardLastFocus = null;
    }

    private void InitializeFirstSpellTargetCard()
    {
        // The first target is chosen only if some play skill lets the user choose.
        if (_playSelectSkill != null)
        {
            if (_playSelectSkill.Any(s => s.IsUserSelectType == true))
            {
                // 選択できる対象を PlayerHand→PlayerField→PlayerClass→EnemyField→EnemyClass の順に探す
                if (KeyboardSkillTargetPlayerHandCard())
                {
                    // Hand targets are indices into HandCardList, starting at the first one.
                    _isKeyboardSpellTargetEnemy = false;
                    _keyboardSpellTarget = KeyboardSpellTarget.PlayerHand;
                    KeyboardCreateSkillHandTargetList();
                    _keyboardSelectSkillTargetCard = 0;
                    int num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                    m_PlayerBtlViewIns.LockOnSkillTarget(this.BattlePlayer.HandCardList[num]);
                }
                else if (KeyboardSkillTargetCard(isPlayer: true))
                {
                    _isKeyboardSpellTargetEnemy = false;
                    _keyboardSpellTarget = KeyboardSpellTarget.PlayerField;
                    // Field targets are indices of at least 1 into the class-and-field list; index
                    // 0 is the class.
                    KeyboardCreateSkillTargetList();
                    _keyboardSelectSkillTargetCard = 0;
                    int num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                    m_PlayerBtlViewIns.LockOnSkillTarget(this.BattlePlayer.ClassAndInPlayCardList[num]);
                }
                else if (KeyboardSkillTargetClass(isPlayer: true))
                {
                    _isKeyboardSpellTargetEnemy = false;
                    _keyboardSpellTarget = KeyboardSpellTarget.PlayerClass;
                    // Class targets need no list: index 0 of the class-and-field list is used
                    // directly.
                    _keyboardSelectSkillTargetCard = 0;
                    m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                    m_PlayerBtlViewIns.LockOnSkillTarget(this.BattlePlayer.ClassAndInPlayCardList[_keyboardSelectSkillTargetCard]);
                }
                else if (KeyboardSkillTargetCard(isPlayer: false))
                {
                    _isKeyboardSpellTargetEnemy = true;
                    _keyboardSpellTarget = KeyboardSpellTarget.EnemyField;
                    KeyboardCreateSkillTargetList();
                    // The enemy row is walked mirrored, so it starts from the last target.
                    _keyboardSelectSkillTargetCard = _keyboardSkillTargetList.Count - 1;
                    int num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                    m_PlayerBtlViewIns.LockOnSkillTarget(this.BattleEnemy.ClassAndInPlayCardList[num]);
                }
                else if (KeyboardSkillTargetClass(isPlayer: false))
                {
                    _isKeyboardSpellTargetEnemy = true;
                    _keyboardSpellTarget = KeyboardSpellTarget.EnemyClass;
                    _keyboardSelectSkillTargetCard = 0;
                    m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                    m_PlayerBtlViewIns.LockOnSkillTarget(this.BattleEnemy.ClassAndInPlayCardList[_keyboardSelectSkillTargetCard]);
                }
            }
        }
    }

    VfxBase KeyboardSkillSelectWait()
    {
        var uiManager = UIManager.GetInstance();
        // A dialog or fade cancels the whole keyboard spell selection.
        if (uiManager.isOpenDialog() || uiManager.isFading())
        { // 画面遷移しようとしている場合キャンセルする
            KeyboardCancelSpell();
            return NullVfx.GetInstance();
        }
        // Arrows below still work here: the first left/right initialises the target through
        // KeyboardSelectSkillTarget.
        if (_keyboardSpellTarget == KeyboardSpellTarget.None)
        {
            return NullVfx.GetInstance();
        }
        // Right maps to isNext false and left to isNext true; KeyboardSelectSkillTarget flips them
        // again on the enemy side.
        if (m_InputMgrIns.IsKeyboardRightArrow())
        {
            KeyboardSelectSkillTarget(isNext: false);
        }
        if (m_InputMgrIns.IsKeyboardLeftArrow())
        {
            KeyboardSelectSkillTarget(isNext: true);
        }
        // Up moves to the next higher area that has targets, skipping empty ones: PlayerClass →
        // PlayerField → EnemyField → EnemyClass; disabled when hand cards are targets.
        if (m_InputMgrIns.IsKeyboardUpArrow() && !_isKeyboardSkillHandTarget)
        {
            if ((int)_keyboardSpellTarget < (int)KeyboardSpellTarget.PlayerField && KeyboardSkillTargetCard(isPlayer: true))
            {
                _keyboardSpellTarget = KeyboardSpellTarget.PlayerField;
                _isKeyboardSpellTargetEnemy = false;
                KeyboardCreateSkillTargetList();
                _keyboardSelectSkillTargetCard = 0;
                int num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                m_PlayerBtlViewIns.LockOnSkillTarget(this.BattlePlayer.ClassAndInPlayCardList[num]);
            }
            else if ((int)_keyboardSpellTarget < (int)KeyboardSpellTarget.EnemyField && KeyboardSkillTargetCard(isPlayer: false))
            {
                _keyboardSpellTarget = KeyboardSpellTarget.EnemyField;
                _isKeyboardSpellTargetEnemy = true;
                KeyboardCreateSkillTargetList();
                _keyboardSelectSkillTargetCard = _keyboardSkillTargetList.Count - 1;
                int num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                m_PlayerBtlViewIns.LockOnSkillTarget(this.BattleEnemy.ClassAndInPlayCardList[num]);
            }
            else if ((int)_keyboardSpellTarget < (int)KeyboardSpellTarget.EnemyClass && KeyboardSkillTargetClass(isPlayer: false))
            {
                _keyboardSpellTarget = KeyboardSpellTarget.EnemyClass;
                _isKeyboardSpellTargetEnemy = true;
                _keyboardSelectSkillTargetCard = 0;
                m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                m_PlayerBtlViewIns.LockOnSkillTarget(this.BattleEnemy.ClassAndInPlayCardList[_keyboardSelectSkillTargetCard]);
            }
        }
        // Down moves the other way: EnemyClass → EnemyField → PlayerField → PlayerClass.
        if (m_InputMgrIns.IsKeyboardDownArrow() && !_isKeyboardSkillHandTarget)
        {
            if ((int)_keyboardSpellTarget > (int)KeyboardSpellTarget.EnemyField && KeyboardSkillTargetCard(isPlayer: false))
            {
                _keyboardSpellTarget = KeyboardSpellTarget.EnemyField;
                _isKeyboardSpellTargetEnemy = true;
                KeyboardCreateSkillTargetList();
                _keyboardSelectSkillTargetCard = _keyboardSkillTargetList.Count - 1;
                int num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                m_PlayerBtlViewIns.LockOnSkillTarget(this.BattleEnemy.ClassAndInPlayCardList[num]);
            }
            else if ((int)_keyboardSpellTarget > (int)KeyboardSpellTarget.PlayerField && KeyboardSkillTargetCard(isPlayer: true))
            {
                _keyboardSpellTarget = KeyboardSpellTarget.PlayerField;
                _isKeyboardSpellTargetEnemy = false;
                KeyboardCreateSkillTargetList();
                _keyboardSelectSkillTargetCard = 0;
                int num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                m_PlayerBtlViewIns.LockOnSkillTarget(this.BattlePlayer.ClassAndInPlayCardList[num]);
            }
            else if ((int)_keyboardSpellTarget > (int)KeyboardSpellTarget.PlayerClass && KeyboardSkillTargetClass(isPlayer: true))
            {
                _keyboardSpellTarget = KeyboardSpellTarget.PlayerClass;
                _isKeyboardSpellTargetEnemy = false;
                _keyboardSelectSkillTargetCard = 0;
                m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                m_PlayerBtlViewIns.LockOnSkillTarget(this.BattlePlayer.ClassAndInPlayCardList[_keyboardSelectSkillTargetCard]);
            }
        }
        if (m_InputMgrIns.IsKeyboardEnter() && this.BattlePlayer.IsSelfTurn)
        {
            // Enter needs a chosen target and an acting card.
            if (_keyboardSelectSkillTargetCard >= 0 && _hitKeyboardCard != null)
            {
                List<BattleCardBase> cardList = null;
                int num = 0;
                // Class targets keep num = 0, the class; field and hand targets map the cursor
                // through the target list, and hand targets switch to HandCardList.
                cardList = (_isKeyboardSpellTargetEnemy ? this.BattleEnemy.ClassAndInPlayCardList : this.BattlePlayer.ClassAndInPlayCardList);
                if (_keyboardSpellTarget == KeyboardSpellTarget.PlayerField || _keyboardSpellTarget == KeyboardSpellTarget.EnemyField)
                {
                    num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                }
                else if (_keyboardSpellTarget == KeyboardSpellTarget.PlayerHand)
                {
                    num = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
                    cardList = this.BattlePlayer.HandCardList;
                }
                BattleCardBase card = cardList[num];
                // OnFocusSkillTargetSelect VFX is queued, then the operate manager records the
                // choice, and the selection state is reset.
                _predictionVfxMgr.RegisterSequentialVfx(OnFocusSkillTargetSelect.GetAllFuncVfxResults(_hitKeyboardCard, card));
                SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
                VfxBase elem = _battleMgr.OperateMgr.BattleCardSelect(_hitKeyboardCard, card, true);
                sequentialVfxPlayer.Register(elem);

                m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
                _keyboardSelectSkillTargetCard = -1;
                _keyboardSpellTarget = KeyboardSpellTarget.None;
                _isKeyboardSkillHandTarget = false;
                _hitKeyboardCard = null;
                return sequentialVfxPlayer;
            }
            return NullVfx.GetInstance();
        }
        // Class info is held with the key here too, since KeyboardWait returns before its own
        // handling during skill selection.
        if (m_InputMgrIns.IsKeyboardClassInfomation() && !_isKeyboardEnableClassInfomation)
        {
            // キーを押している間だけ情報を表示する
            _isKeyboardEnableClassInfomation = true;
            this.BattlePlayer._classInfomationUI.GetInfomationUI().SendMessage("OnPress", true);
            if (this.BattleEnemy._classInfomationUI != null && this.BattleEnemy._classInfomationUI.GetInfomationUI() != null)
            {
                this.BattleEnemy._classInfomationUI.GetInfomationUI().SendMessage("OnPress", true);
            }
        }
        else if (!m_InputMgrIns.IsKeyboardClassInfomation() && _isKeyboardEnableClassInfomation)
        {
            _isKeyboardEnableClassInfomation = false;
            this.BattlePlayer._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false);
            if (this.BattleEnemy._classInfomationUI != null && this.BattleEnemy._classInfomationUI.GetInfomationUI() != null)
            {
                this.BattleEnemy._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false);
            }
        }
        if (m_InputMgrIns.IsKeyboardCancel())
        {
            KeyboardCancelSpell();
        }

        return NullVfx.GetInstance();
    }

    private void KeyboardCancelSpell()
    {
        // Cancels the card's pending selection, if any, and resets both the target and cursor
        // state.
        if (_hitKeyboardCard != null)
        {
            _battleMgr.OperateMgr.SelectCancel(_hitKeyboardCard, false);
        }
        m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
        _hitKeyboardCard = null;
        _keyboardSelectSkillTargetCard = -1;
        _keyboardSpellTarget = KeyboardSpellTarget.None;
        _isKeyboardSpellTargetEnemy = false;

        _keyboardSelectCard = -1;
        _isKeyboardFocusEnemyCard = false;
        _isKeyboardFocusPlayCard = false;
        _selectKeyboardDisplay = null;
        _isKeyboardDetailWindow = false;
        _isKeyboardFocusEvolve = false;
    }

    private bool KeyboardSkillTargetPlayerHandCard()
    {
        // Resets the hand-target flag each call; true when any user-select skill can choose a card
        // in the player's hand.
        _isKeyboardSkillHandTarget = false;
        if (this.BattlePlayer.HandCardList.Count == 0)
        {
            return false;
        }

        if (_hitKeyboardCard.SelfBattlePlayer == null || _hitKeyboardCard.OpponentBattlePlayer == null)
        {
            return false; // プレイヤーも敵も設定されていない場合は何もしない
        }

        var triggers = _playSelectSkill.ToList();
        BattlePlayerReadOnlyInfoPair args = new BattlePlayerReadOnlyInfoPair(_hitKeyboardCard.SelfBattlePlayer, _hitKeyboardCard.OpponentBattlePlayer);

        for (int i = 0; i < triggers.Count; ++i)
        {
            if (triggers[i].IsUserSelectType)
            {
                var selectableCards = triggers[i].GetSelectableCards(args, new SkillConditionCheckerOption());
                if (this.BattlePlayer.HandCardList.Any(c => selectableCards.Contains(c) == true))
                {
                    _isKeyboardSkillHandTarget = true;
                    return true;
                }
            }
        }
        return false;
    }

    private bool KeyboardSkillTargetClass(bool isPlayer)
    {
        // True only when a user-select skill's condition holds and it can choose that side's
        // class, found at index 0.
        if (_hitKeyboardCard == null || _hitKeyboardCard.SelfBattlePlayer == null || _hitKeyboardCard.OpponentBattlePlayer == null)
        {
            return false; // プレイヤーも敵も設定されていない場合は何もしない
        }
        var triggers = _playSelectSkill.ToList();
        BattlePlayerReadOnlyInfoPair args = new BattlePlayerReadOnlyInfoPair(_hitKeyboardCard.SelfBattlePlayer, _hitKeyboardCard.OpponentBattlePlayer);

        for (int i = 0; i < triggers.Count; ++i)
        {
            if (triggers[i] != null && triggers[i].IsUserSelectType)
            {
                var selectableCards = triggers[i].GetSelectableCards(args, new SkillConditionCheckerOption());
                var cond = triggers[i].CheckCondition(args, opt: new SkillConditionCheckerOption());
                var classCard = isPlayer ? this.BattlePlayer.ClassAndInPlayCardList[0] : this.BattleEnemy.ClassAndInPlayCardList[0];
                if (cond && selectableCards.Contains(classCard))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool KeyboardSkillTargetCard(bool isPlayer)
    {
        // A list of count 1 holds only the class, so there are no field cards to target.
        var list = isPlayer ? this.BattlePlayer.ClassAndInPlayCardList : this.BattleEnemy.ClassAndInPlayCardList;
        if (list.Count == 1 || _hitKeyboardCard == null || _hitKeyboardCard.SelfBattlePlayer == null || _hitKeyboardCard.OpponentBattlePlayer == null)
        {
            return false; // プレイヤーも敵も設定されていない場合は何もしない
        }
        var triggers = _playSelectSkill.ToList();
        BattlePlayerReadOnlyInfoPair args = new BattlePlayerReadOnlyInfoPair(_hitKeyboardCard.SelfBattlePlayer, _hitKeyboardCard.OpponentBattlePlayer);

        // Field cards are indices 1 to the end.
        var fieldCards = list.GetRange(1, list.Count - 1);
        for (int i = 0; i < triggers.Count; ++i)
        {
            var trigger = triggers[i];
            if (trigger.IsUserSelectType)
            {
                var opt = new SkillConditionCheckerOption();
                var selectableCards = trigger.GetSelectableCards(args, opt);
                var cond = trigger.CheckCondition(args, opt: opt);
                if (cond && fieldCards.Any(c => selectableCards.Contains(c) == true))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void KeyboardCreateSkillTargetList()
    {
        // Builds unique indices (at least 1) of selectable cards on the current side, for skills
        // whose condition holds; e.g. skill A allows 1 and 3 and skill B allows 3 and 4, giving
        // [1, 3, 4].
        _keyboardSkillTargetList.Clear();

        var triggers = _playSelectSkill.ToList();
        BattlePlayerReadOnlyInfoPair args = new BattlePlayerReadOnlyInfoPair(_hitKeyboardCard.SelfBattlePlayer, _hitKeyboardCard.OpponentBattlePlayer);

        for (int i = 0; i < triggers.Count; ++i)
        {
            if (!triggers[i].IsUserSelectType)
            {
                continue;
            }
            var opt = new SkillConditionCheckerOption();
            var cond = triggers[i].CheckCondition(args, opt: opt);
            if (!cond)
            {
                continue;
            }

            var selectableCards = triggers[i].GetSelectableCards(args, opt);
            var cards = _isKeyboardSpellTargetEnemy ? this.BattleEnemy.ClassAndInPlayCardList : this.BattlePlayer.ClassAndInPlayCardList;
            for (int j = 1; j < cards.Count; ++j)
            {
                var card = cards[j];
                if (selectableCards.Contains(card) && !_keyboardSkillTargetList.Contains(j))
                {
                    // リストに加える
                    _keyboardSkillTargetList.Add(j);
                }
            }
        }
    }


    private void KeyboardCreateSkillHandTargetList()
    {
        // Builds unique indices from 0 into HandCardList for user-select skills; unlike the field
        // list, the skill condition is not checked.
        _keyboardSkillTargetList.Clear();

        var triggers = _playSelectSkill.ToList();
        BattlePlayerReadOnlyInfoPair args = new BattlePlayerReadOnlyInfoPair(_hitKeyboardCard.SelfBattlePlayer, _hitKeyboardCard.OpponentBattlePlayer);

        for (int i = 0; i < triggers.Count; ++i)
        {
            var selectableCards = triggers[i].GetSelectableCards(args, new SkillConditionCheckerOption());
            var cards = this.BattlePlayer.HandCardList;
            if (!triggers[i].IsUserSelectType)
            {
                continue;
            }
            for (int j = 0; j < cards.Count; ++j)
            {
                var card = cards[j];
                if (selectableCards.Contains(card) && !_keyboardSkillTargetList.Contains(j))
                {
                    _keyboardSkillTargetList.Add(j);
                }
            }
        }
    }

    private void KeyboardSelectSkillTarget(bool isNext)
    {
        bool isLocally = true;
        // With no area chosen yet, the first move sets up the first target instead of just
        // stepping.
        if (_keyboardSpellTarget == KeyboardSpellTarget.None)
        {
            if (_hitKeyboardCard == null)
            { // 未発動
                return;
            }
            InitializeFirstSpellTargetCard();
        }
        // Class areas have a single target, so left/right do nothing.
        if (_keyboardSpellTarget == KeyboardSpellTarget.PlayerClass || _keyboardSpellTarget == KeyboardSpellTarget.EnemyClass)
        { // クラス選択時はスルーする
            return;
        }
        // The enemy row is mirrored, so the direction is flipped.
        if (_isKeyboardSpellTargetEnemy)
        { // 相手を選んでいる時は反転させる
            isNext ^= isLocally;
        }

        _keyboardSelectSkillTargetCard += isNext ? -1 : 1;

        // Wraps at both ends: with 3 targets, stepping past index 2 gives 0, and stepping below 0
        // gives 2.
        if (_keyboardSelectSkillTargetCard < 0)
        {
            _keyboardSelectSkillTargetCard = _keyboardSkillTargetList.Count - 1;
        }
        else if (_keyboardSelectSkillTargetCard >= _keyboardSkillTargetList.Count)
        {
            _keyboardSelectSkillTargetCard = 0;
        }

        List<BattleCardBase> cardList = null;

        if (_keyboardSpellTarget == KeyboardSpellTarget.PlayerField)
        {
            cardList = this.BattlePlayer.ClassAndInPlayCardList;
        }
        else if (_keyboardSpellTarget == KeyboardSpellTarget.EnemyField)
        {
            cardList = this.BattleEnemy.ClassAndInPlayCardList;
        }
        else if (_keyboardSpellTarget == KeyboardSpellTarget.PlayerHand)
        {
            cardList = this.BattlePlayer.HandCardList;
        }

        // 発動先指定カードを初期化
        m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
        // The highlighted target's index into the area's card list.
        int cardIndex = _keyboardSkillTargetList[_keyboardSelectSkillTargetCard];
        m_PlayerBtlViewIns.LockOnSkillTarget(cardList[cardIndex]);
    }

    private void KeyboardChangeSelectArea(bool isZoomHand)
    {
        // Starts at the first entry of the newly focused list.
        _keyboardSelectCard = 0;
        var cardList = getFocusKeyboardCardList();

        m_PlayerBtlViewIns.LockOnKeyboardTurnEndOff();


        // Field lists start with the class, so the cursor begins at 1 on the own field or at the
        // last entry on the mirrored enemy field.
        if (cardList[_keyboardSelectCard].IsClass)
        { // クラスからはスタートしない
            _keyboardSelectCard = _isKeyboardFocusEnemyCard ? cardList.Length - 1 : 1;
        }

        // Zooms or hides the hands to match the new focus.
        KeyboardZoomHand(isZoomHand);

        // False means the step would land on the turn-end button outside the player's turn; the
        // area change then stops here.
        if (!KeyboardMightNextOnDrawOrInDeck(cardList, false))
        {
            return;
        }

        // Landing on the turn-end slot highlights the button instead of a card.
        if (cardList.Length == _keyboardSelectCard)
        {
            if (_isKeyboardDetailWindow)
            {
                HideDetailPanel();
            }

            _selectKeyboardDisplay = null;
            m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
            m_PlayerBtlViewIns.LockOnKeyboardTurnEndOn();
        }
        else
        {
            _selectKeyboardDisplay = cardList[_keyboardSelectCard];
            if (_isKeyboardDetailWindow)
            {
                StartOpenHandDetail(_selectKeyboardDisplay, false);
            }
            else
            {
                m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
                m_PlayerBtlViewIns.DetailPanelSelectEffectOn(_selectKeyboardDisplay);
            }
        }
    }

    private void KeyboardChangeSelectTarget(bool isLeft, bool isZoomHand)
    {
        // Constant true, used with XOR to flip direction on the enemy side.
        bool isInverse = true;
        var cardList = getFocusKeyboardCardList();

        if (_isKeyboardFocusEnemyCard)
        { // 相手場を選んでいる時は反転させる
            isLeft ^= isInverse;
        }

        // An empty hand list puts the cursor on the turn-end button, but only on the player's own
        // turn.
        if (cardList.Length <= 0)
        {
            if (this.BattlePlayer.IsSelfTurn)
            {
                _keyboardSelectCard = 0;
                m_PlayerBtlViewIns.LockOnKeyboardTurnEndOn();
            }
            return;
        }

        if (_isKeyboardDetailWindow)
        {
            _battleMgr.m_DetailMgr.m_DetailPanelControl.HideKeyboardSelectEvolveFrame();
        }

        // During skill selection, left/right move the skill target instead.
        if (m_PlayerBtlViewIns.isSpellSelect())
        {
            // 発動スキル選択中
            m_PlayerBtlViewIns.ReleaseLockOnSkillTarget();
            KeyboardSelectSkillTarget(isLeft);
        }
        else
        {
            // 選択するカードを動かす場合。
            if (_selectKeyboardDisplay == null)
            {
                // With no cursor yet, it jumps to the end of the list for left or the start for
                // right, skipping the class on field lists.
                int startIndex = 0;
                if (_isKeyboardFocusPlayCard || _isKeyboardFocusEnemyCard)
                { // 場のカードの場合はクラスを飛ばす
                    startIndex = 1;
                }

                int endIndex = Math.Max(cardList.Length - 1, startIndex);
                _keyboardSelectCard = isLeft ? endIndex : startIndex;

                // With cards in hand and hand focus, draw and deck cards are skipped; otherwise
                // focus falls to the own or enemy field if either holds more than the class.
                if (this.BattlePlayer.HandCardList.Count > 0 && !_isKeyboardFocusPlayCard && !_isKeyboardFocusEnemyCard)
                {
                    KeyboardMightNextOnDrawOrInDeck(cardList, isLeft);
                }
                else if (this.BattlePlayer.ClassAndInPlayCardList.Count > 1)
                {
                    _isKeyboardFocusPlayCard = true;
                    cardList = getFocusKeyboardCardList();
                }
                else if (this.BattleEnemy.ClassAndInPlayCardList.Count > 1)
                {
                    _isKeyboardFocusEnemyCard = true;
                    cardList = getFocusKeyboardCardList();
                }

            }
            else
            {
                // Moves one step; the range includes the turn-end slot (the list length) only on
                // the player's own turn with the turn-end label enabled.
                int d = isLeft ? -1 : 1;

                _keyboardSelectCard += d;


                int endIndex = this.BattlePlayer.IsSelfTurn ? cardList.Length : cardList.Length - 1;
                if (!m_PlayerBtlViewIns.TurnEndButtonUI.GetEnableLabel && this.BattlePlayer.IsSelfTurn)
                {
                    endIndex = cardList.Length - 1;
                }

                // Wraps: for a 4-card hand on the player's turn the end is 4, so right from 4
                // gives 0 and left from 0 gives 4.
                if (_keyboardSelectCard < 0)
                {
                    _keyboardSelectCard = endIndex;
                }
                else if (_keyboardSelectCard > endIndex)
                {
                    _keyboardSelectCard = 0;
                }

                KeyboardMightNextOnDrawOrInDeck(cardList, isLeft);

                // クラスは飛び飛びで移動させたい
                if (cardList.Length > _keyboardSelectCard && cardList[_keyboardSelectCard].IsClass)
                {
                    // Steps over the class once more in the same direction; only a step below 0 is
                    // wrapped here.
                    _keyboardSelectCard += d;
                    if (_keyboardSelectCard < 0)
                    {
                        _keyboardSelectCard = endIndex;
                    }
                }
            }

            // An index at or beyond the length means the turn-end button.
            if (cardList.Length <= _keyboardSelectCard)
            {
                if (_isKeyboardDetailWindow)
                {
                    HideDetailPanel();
                }
                _selectKeyboardDisplay = null;
                m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
                m_PlayerBtlViewIns.LockOnKeyboardTurnEndOn();
            }
            else
            {
                m_PlayerBtlViewIns.LockOnKeyboardTurnEndOff();
                _selectKeyboardDisplay = cardList[_keyboardSelectCard];
                // Keyboard moves raise OnTouchCard as touches do.
                OnTouchCard.Call(_selectKeyboardDisplay);
                // Remembers own field cards so KeyboardWait can react if they die.
                if (_selectKeyboardDisplay.IsPlayer && _selectKeyboardDisplay.IsOnField)
                {
                    _keyboardLastFocus = _selectKeyboardDisplay;
                }
                else
                {
                    _keyboardLastFocus = null;
                }

                KeyboardZoomHand(isZoomHand);


                if (_isKeyboardDetailWindow)
                {
                    StartOpenHandDetail(_selectKeyboardDisplay, false);
                }
                else
                {
                    m_PlayerBtlViewIns.DetailPanelSelectEffectOff();
                    m_PlayerBtlViewIns.DetailPanelSelectEffectOn(_selectKeyboardDisplay);
                }
            }
        }
    }

    private bool KeyboardMightNextOnDrawOrInDeck(BattleCardBase[] cardList, bool isLeft)
    {
        // In the hand, cards being drawn, still in the deck, or at or right of the card holder's x
        // are skipped; stepping past the last card stops at the hand count (turn end), and
        // stepping below 0 also goes there.
        if (cardList.Length > _keyboardSelectCard && cardList[_keyboardSelectCard].IsInHand)
        {
            int max = this.BattlePlayer.HandCardList.Count;

            int tempKeyboardSelectCard = _keyboardSelectCard;
            int d = isLeft ? -1 : 1;

            // ドロー中やデッキ内のカードは飛ばす
            Vector3 cardHolderPosition = _battleMgr.m_CardHolder.transform.localPosition;
            while (cardList[tempKeyboardSelectCard].IsOnDraw || cardList[tempKeyboardSelectCard].IsInDeck || cardHolderPosition.x <= cardList[tempKeyboardSelectCard].BattleCardView.Transform.localPosition.x)
            {
                tempKeyboardSelectCard += d;

                if (tempKeyboardSelectCard >= max)
                {
                    break;
                }
                else if (tempKeyboardSelectCard < 0)
                {
                    tempKeyboardSelectCard = max;  //ターンエンド
                    break;
                }
            }
            _keyboardSelectCard = tempKeyboardSelectCard;
        }
        else if (cardList.Length > _keyboardSelectCard && cardList[_keyboardSelectCard].IsOnField)
        {
            // On a field the step is flipped for the enemy row, and slots the view does not treat
            // as keyboard field slots are skipped as well.
            bool amIPlayer = cardList[_keyboardSelectCard].IsPlayer;
            int max = amIPlayer ? this.BattlePlayer.ClassAndInPlayCardList.Count : this.BattleEnemy.ClassAndInPlayCardList.Count;

            int tempKeyboardSelectCard = _keyboardSelectCard;
            int d = isLeft ? -1 : 1;
            d *= amIPlayer ? 1 : -1;

            // デッキ内や選択対象外のカードは飛ばす
            Vector3 cardHolderPosition = _battleMgr.m_CardHolder.transform.localPosition;
            while (cardList[tempKeyboardSelectCard].IsInDeck || cardHolderPosition.x <= cardList[tempKeyboardSelectCard].BattleCardView.Transform.localPosition.x || !m_PlayerBtlViewIns.IsKeyboardFieldCard(cardList[tempKeyboardSelectCard].BattleCardView.Transform.parent.name))
            {
                tempKeyboardSelectCard += d;

                if (tempKeyboardSelectCard >= max)
                {
                    break;
                }
                else if (tempKeyboardSelectCard < 0)
                {
                    tempKeyboardSelectCard = max;  //ターンエンド
                    break;
                }
            }
            if (!_battleMgr.BattlePlayer.IsSelfTurn && tempKeyboardSelectCard == max)
            {
                // 自分のターンではない時にターンエンドへ行った時は、何もなかったことにする
                return false;
            }
            // The index is only updated when the step is accepted.
            _keyboardSelectCard = tempKeyboardSelectCard;
        }

        // Also true when the current entry is neither in the hand nor on the field.
        return true;
    }

    private void KeyboardZoomHand(bool isZoomHand)
    {
        // Hand focus with the hand not zoomed zooms the own hand and hides the enemy's; field
        // focus with the hand zoomed hides both.
        if (!isZoomHand && !_isKeyboardFocusPlayCard && !_isKeyboardFocusEnemyCard)
        {
            _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.ZoomHand());
            _battleMgr.VfxMgr.RegisterImmediateVfx(m_OpponentBattleView.HideHand());
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_CENTER);
        }
        else if (isZoomHand)
        {
            // 場のカードに当たった時は手札を隠す(右左・上下どっちも)
            if (_isKeyboardFocusPlayCard || _isKeyboardFocusEnemyCard)
            {
                _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.HideHand());
                _battleMgr.VfxMgr.RegisterImmediateVfx(m_OpponentBattleView.HideHand());
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
            }
        }
    }

    private BattleCardBase[] getFocusKeyboardCardList()
    {

        // Returns a new array each call; an empty focused field list clears its flag and recurses,
        // which ends at the hand because each pass clears one flag.
        if (_isKeyboardFocusEnemyCard)
        {
            if (this.BattleEnemy.ClassAndInPlayCardList.Count > 0)
            {
                return this.BattleEnemy.ClassAndInPlayCardList.ToArray();
            }
            else
            {
                _isKeyboardFocusEnemyCard = false;
            }
        }
        else if (_isKeyboardFocusPlayCard)
        {
            if (this.BattlePlayer.ClassAndInPlayCardList.Count > 0)
            {
                return this.BattlePlayer.ClassAndInPlayCardList.ToArray();
            }
            else
            {
                _isKeyboardFocusPlayCard = false;
            }
        }
        else
        {
            return this.BattlePlayer.HandCardList.ToArray();
        }
        return getFocusKeyboardCardList();
    }

    private VfxBase KeyboardEvolve()
    {
        // Evolution only starts if the battle manager allows it for the cursor card.
        _isKeyboardFocusEvolve = false;
        if (_battleMgr.CanEvolve(_selectKeyboardDisplay))
        {
            // 簡易発動パターンだけ実装しておく
            _hitKeyboardCard = _selectKeyboardDisplay; // 進化するカード
            // Kept until the evolved card lands, so KeyboardWait can refocus it.
            _keyboardEvolveCard = _selectKeyboardDisplay; // 進化するカード
            _keyboardSelectSkillTargetCard = -1;
            // Keyboard target lists are built from the card's evolution skills.
            _playSelectSkill = _keyboardEvolveCard.EvolutionSkills;
            HideAlert();
            HideDetailPanel();
            m_PlayerBtlViewIns.DetailPanelSelectEffectOff();

            if (_isKeyboardDetailWindow)
            {
                _battleMgr.m_DetailMgr.m_DetailPanelControl.HideKeyboardSelectEvolveFrame();
            }

            // 簡易進化の時と同様
            EvolutionSimpleProcessor evolutionSimpleProcessor = new EvolutionSimpleProcessor(_battleMgr, _keyboardEvolveCard, null, null, null, null);
            // Preselects the first evolution skill target through the same code used for spells.
            InitializeFirstSpellTargetCard(); // 処理を共通化

            // The cursor is cleared because the evolving card takes over the keyboard.
            _isKeyboardDetailWindow = false;
            _isKeyboardFocusEvolve = false;
            _selectKeyboardDisplay = null;
            _keyboardSelectCard = -1;
            _isKeyboardFocusEnemyCard = false;
            _isKeyboardFocusPlayCard = false;

            return RegisterTouchProcessor(evolutionSimpleProcessor);
        }
        return NullVfx.GetInstance();
    }

    private void SetKeyboardSelectCard(BattleCardBase card, bool isPlayCard, bool isEnemyCard)
    {
        // Sets the focus flags and finds the card's index in the matching list; IndexOf gives -1
        // if the card is not in it.
        _isKeyboardFocusPlayCard = isPlayCard;
        _isKeyboardFocusEnemyCard = isEnemyCard;

        List<BattleCardBase> cardList = null;
        if (isPlayCard)
        {
            cardList = this.BattlePlayer.ClassAndInPlayCardList;
        }
        else if (isEnemyCard)
        {
            cardList = this.BattleEnemy.ClassAndInPlayCardList;
        }
        else
        {
            cardList = this.BattlePlayer.HandCardList;
        }

        _keyboardSelectCard = cardList.IndexOf(card);
        _selectKeyboardDisplay = card;
        // Also marks the card as shown for hover detail, so checkHoverCard does not reopen it.
        _detailCardDisplay = card;
    }

    public static void ResetKeyboardSelectCard()
    {
        //キーボードのカーソル位置も同時に初期化
        BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HideDetailPanel();
        // Static, so only the static cursor fields and the player view are reset; the instance
        // index _keyboardSelectCard is left as it is.
        BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.DetailPanelSelectEffectOff();
        _selectKeyboardDisplay = null;
        _isKeyboardFocusPlayCard = false;
        _isKeyboardFocusEnemyCard = false;
    }
}
