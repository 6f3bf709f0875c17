/*
 * Runs the battle turn-end button: it shows, hides, enables and disables it, picks its sprite and
 * label from whose turn it is and whether the battle is normal, watched or a replay, starts and
 * stops a pulsing frame effect around it, and shakes it during a countdown. ShowBtn is the main
 * entry point. It sets the enabled state first, then the visibility, then the look through
 * ChangeButtonView, and last the effect. The effect must come last because
 * EnableEndTurnPulsateEffect reads the button's isEnabled. ActiveView re-reads the GameMgr flags
 * on each access, so the look follows the current battle mode.
 */
using UnityEngine;

public class TurnEndButtonUI : UIBase {
    public enum ViewType {
        Normal,
        Watch,
        Replay
    };
    [SerializeField]
    private GameObject BtnMain;

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UISprite TurnEndButtonImg;

    [SerializeField]
    private UIButton TurnEndButtonButton;

    /// <summary>
    /// The watch label uses the smaller size, 25; every other case uses 28.
    /// </summary>
    private const int TITLELABEL_FONTSIZE_NORMAL = 28;
    private const int TITLELABEL_FONTSIZE_WATCH = 25;

    private const string SPRITE_NAME_BLUE = "battle_btn_turnend_off";
    private const string SPRITE_NAME_BLUE_WATCH = "battle_btn_turnend_owner";
    private const string SPRITE_NAME_RED = "battle_btn_turnend_red";
    private const string SPRITE_NAME_RED_WATCH = "battle_btn_turnend_guest";


    /// <summary>
    /// Rest position for the countdown shake, captured once by the first non-red SettingTimer call
    /// and guarded by _isSettingDefPost.
    /// </summary>
    private Vector3 _defPos;
    /// <summary>
    /// Public so other code can lock the button; while true, ShowBtn disables it and EnableButton
    /// refuses to enable it.
    /// </summary>
    public bool _isButtonForcedOff;
    private bool _isSettingDefPost;


    public bool GetEnableLabel
    {
        get
        {
            // Reads activeSelf, so this reports the label's own flag even if a parent is inactive.
            return this.TitleLabel.gameObject.activeSelf;
        }
    }

    private ViewType ActiveView
    {
        get
        {
            // Replay is checked before watch, so a battle flagged as both counts as Replay.
            if (GameMgr.GetIns().IsReplayBattle) return ViewType.Replay;
            if (GameMgr.GetIns().IsWatchBattle) return ViewType.Watch;
            return ViewType.Normal;

        }
    }

    //ターンエンド始めの表示起動
    public void StartTurnEndCountdown()
    {
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_ACTUVATE_TURNEND_BUTTON);
        this.gameObject.SetActive(true);
        ShowBtn();
    }

    /*------------------------------------------
	 *  ボタンの明示
	 ------------------------------------------*/
    public void ShowBtn(bool canPlayerEndTurnImmediately = false)
    {
        // When not forced off, EnableButton still returns early on the opponent's turn, so there
        // the button keeps whatever isEnabled state it already had.
        if (_isButtonForcedOff)
        {
            DisableButton();
        }
        else
        {
            EnableButton();
        }

        var isMyTurn = BattleMgrBase.GetIns().BattlePlayer.IsSelfTurn;
        //ボタン全体の表示
        if (isMyTurn) BtnMain.SetActive(true);

        //ラベル
        TitleLabel.gameObject.SetActive(isMyTurn);
        ChangeButtonView(isMyTurn);

        // This runs after the enable step above, so the pulse starts only if the button actually
        // ended up enabled.
        if (canPlayerEndTurnImmediately == true)
        {
            EnableEndTurnPulsateEffect();
        }
        else
        {
            DisableEndTurnPulsateEffect();
        }
    }

    /*------------------------------------------
	 *  ボタンの隠蔽
	 ------------------------------------------*/
    public void HideBtn()
    {
        // In watch and replay views the label stays visible when the button is hidden.
        if (ActiveView == ViewType.Normal)
        {
            //ラベルを消す（ターン終了前相手のターン時）
            TitleLabel.gameObject.SetActive(false);
        }

        DisableButton();
        DisableEndTurnPulsateEffect();
    }

    public void HideAnimation()
    {
        // Slides BtnMain 100 units to the right in local space over 0.5 seconds; nothing in this
        // class moves it back.
        iTween.MoveTo(
            BtnMain,
            iTween.Hash(
            "position", BtnMain.transform.localPosition + Vector3.right * 100f,
            "time", 0.5f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutExpo));
    }

    /*------------------------------------------
	 *  自分のターンと相手のターンで現すターンエンドボタンの表示を変える。
	 ------------------------------------------*/
    public void ChangeButtonView(bool isMyTurn)
    {
        ChangeSpriteOnTurn(isMyTurn);
        ChangeTitleLabelOnTurn(isMyTurn);
    }

    /*------------------------------------------
	 *  ターンで、ターンエンドボタンの、スプライトの切り替え
	 ------------------------------------------*/
    private void ChangeSpriteOnTurn(bool isMyTurn)
    {
        var newSpriteName = string.Empty;
        // Normal view uses the blue and red sprites; watch and replay both use the owner and guest
        // sprites.
        if (ActiveView == ViewType.Normal)
        {
            newSpriteName = isMyTurn ? SPRITE_NAME_BLUE : SPRITE_NAME_RED;
        }
        else
        {
            newSpriteName = isMyTurn ? SPRITE_NAME_BLUE_WATCH : SPRITE_NAME_RED_WATCH;
        }
        TurnEndButtonImg.spriteName = newSpriteName;
        // The button's normalSprite is set too, so its idle state shows the new sprite rather than
        // the old one.
        TurnEndButtonButton.normalSprite = newSpriteName;
    }

    /*------------------------------------------
	 *  自分のターン、または相手のターンで、ターンエンドボタンの
	 *  名前や文字サイズを変えるの処理
	 ------------------------------------------*/
    private void ChangeTitleLabelOnTurn(bool isMyTurn)
    {
        string strKey = string.Empty;
        int fontSize = TITLELABEL_FONTSIZE_NORMAL;
        // Cases: normal and own turn gives Battle_0109 at size 28; normal and opponent's turn
        // gives an empty label; replay gives an empty label; watch gives Battle_0468 or
        // Battle_0469 at size 25.
        if ((ActiveView == ViewType.Normal) && isMyTurn)
        {
            strKey = "Battle_0109";
            fontSize = TITLELABEL_FONTSIZE_NORMAL;
        }
        else if ((ActiveView == ViewType.Normal) && !isMyTurn)
        {
            strKey = string.Empty;
            fontSize = TITLELABEL_FONTSIZE_NORMAL;
        }
        else if (ActiveView == ViewType.Replay)
        {
            // strKey stays empty in this branch, so the empty-key path below also clears the text
            // and resets the size.
            TitleLabel.text = string.Empty;
            fontSize = TITLELABEL_FONTSIZE_NORMAL;
        }
        else
        {
            strKey = isMyTurn ? "Battle_0468" : "Battle_0469";
            fontSize = TITLELABEL_FONTSIZE_WATCH;
        }

        // Only a non-empty key is looked up; an empty key clears the text and restores the normal
        // font size.
        if (!string.IsNullOrEmpty(strKey))
        {
            TitleLabel.text = Wizard.Data.SystemText.Get(strKey);
            TitleLabel.fontSize = fontSize;
        }
        else
        {
            TitleLabel.text = string.Empty;
            TitleLabel.fontSize = TITLELABEL_FONTSIZE_NORMAL;
        }
    }

    /*------------------------------------------
	 * ターンエンドボタンを有効化する
	 ------------------------------------------*/
    public void EnableButton()
    {
        // This only ever enables the button and never disables it, so calling it on the opponent's
        // turn changes nothing.
        if (!BattleMgrBase.GetIns().BattlePlayer.IsSelfTurn || _isButtonForcedOff) return;

        TurnEndButtonButton.isEnabled = true;
    }

    /*------------------------------------------
	 * ターンエンドボタンを無効化する
	 ------------------------------------------*/
    public void DisableButton()
    {
        TurnEndButtonButton.isEnabled = false;
    }

    public void EnableEndTurnPulsateEffect()
    {
        // The pulse is skipped in watch view but still allowed in replay, and only while the
        // button is enabled.
        if (TurnEndButtonButton.isEnabled && ActiveView != ViewType.Watch)
        {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_FRAME_BTN_1, GetBtnPosition(), null);
        }
    }

    public void DisableEndTurnPulsateEffect()
    {
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_FRAME_BTN_1);
    }

    public Vector3 GetBtnPosition()
    {
        return BtnMain.transform.position;
    }

    public void SettingTimer(float second, float maxSecond, bool isRed)
    {
        if (isRed)
        {
            // The shake amplitude grows as the seconds run down: with second = 10, value = 5, and
            // each axis is offset by a random amount between -2.5 and 2.5 around _defPos.
            var value = 15f - second;
            BtnMain.transform.localPosition = new Vector3(value * Random.value - value * 0.5f,
                                                            value * Random.value - value * 0.5f, 0) + _defPos;
        }
        else
        {
            if (!_isSettingDefPost)
            {
                _defPos = BtnMain.transform.localPosition;
                _isSettingDefPost = true;
            }
            // A non-red call always snaps the button back to its stored rest position.
            BtnMain.transform.localPosition = _defPos;
        }
    }

    public void Recovery()
    {
        // Turning it off and on again re-runs the OnDisable and OnEnable handlers of BtnMain and
        // its children.
        BtnMain.SetActive(false);
        BtnMain.SetActive(true);
    }

    public GameObject GetTurnEndButton()
    {
        return TurnEndButtonButton.gameObject;
    }
}
