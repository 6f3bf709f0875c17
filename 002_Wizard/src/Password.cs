/*
 * Runs a password screen with two modes, issue and input, which DisplayIssue and DisplayInput
 * switch between. Each mode disables its own tab button and fills the info and entry labels from
 * system text. Each mode also sets the Onclick action that ClickButton runs; when no action is
 * set, ClickButton plays a decide sound instead. OpenKeyboard opens the device keyboard. Update
 * polls that keyboard until it closes, then copies any typed text into the entry label.
 */
using UnityEngine;

/// <summary>
/// パスワード処理用クラス
/// </summary>
public class Password : UIBase
{
    [SerializeField]
    UIButton IssueButton;
    [SerializeField]
    UIButton InputButton;
    [SerializeField]
    UILabel EntryText;
    [SerializeField]
    UILabel InfoText;
    [SerializeField]
    UILabel ButtonLabel;
    [SerializeField]
    UILabel IssueLabel;
    [SerializeField]
    UILabel InputLabel;

    System.Action Onclick;

    /// <summary>
    /// DisplayIssue plays its toggle sound only when this is true. It is false until onFirstStart
    /// has run and true after that.
    /// </summary>
    bool m_isPlaySe;

    TouchScreenKeyboard m_keyboard;

    /// <summary>
    /// 初回Startで呼ばれる。
    /// </summary>
    public override void onFirstStart()
    {
        base.onFirstStart();

        var text = Wizard.Data.SystemText;

        // headerに反映
        UIManager.GetInstance().CreateTopBar(gameObject, text.Get("OtherTop_0004"),
            UIManager.ViewScene.MyPage);

        IssueLabel.text = text.Get("OtherPassword_0008");
        InputLabel.text = text.Get("Common_0026");

        // 発行する
        m_isPlaySe = false;
        // The first DisplayIssue call runs with sound muted, so opening the screen plays no toggle
        // sound. Later presses of the issue tab do play it.
        DisplayIssue();
        m_isPlaySe = true;
    }

    /// <summary>
    /// 開く初回処理。
    /// </summary>
    protected override void onOpen()
    {
        base.onOpen();
        UIManager.GetInstance().OnReadyViewScene(true);
    }

    public override bool IsUseCommonBackground()
    {
        return true;
    }

    public void Update()
    {
        // Nothing happens until a keyboard is open and has either finished or been cancelled.
        if (m_keyboard == null || !(m_keyboard.done || m_keyboard.wasCanceled))
        {
            return;
        }
        TouchScreenKeyboard keyboard = m_keyboard;
        // The field is cleared before the result is read, so the result is handled only once.
        // Later frames return at the first check.
        m_keyboard = null;

        // A cancel or an empty entry leaves the label's current text in place.
        if (keyboard.wasCanceled || string.IsNullOrEmpty(keyboard.text))
        {
            return;
        }
        EntryText.text = keyboard.text;
    }

    /// <summary>
    /// 発行表示。
    /// </summary>
    public void DisplayIssue()
    {
        IssueButton.isEnabled = false;
        InputButton.isEnabled = true;
        if (m_isPlaySe)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        }

        var text = Wizard.Data.SystemText;
        InfoText.text = text.Get("OtherPassword_0001") + "\n" + text.Get("OtherPassword_0002");
        EntryText.text = text.Get("OtherPassword_0003");

        ButtonLabel.text = text.Get("OtherPassword_0008");

        // Issue mode has no action, so ClickButton only plays the decide sound.
        Onclick = null;
    }

    /// <summary>
    /// 入力表示。
    /// </summary>
    public void DisplayInput()
    {
        IssueButton.isEnabled = true;
        InputButton.isEnabled = false;
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

        var text = Wizard.Data.SystemText;


        InfoText.text = text.Get("OtherPassword_0001") + "\n";
        // This is NGUI color markup: the lines appended after it are drawn in that color.
        InfoText.text += "[ffca45]";
        InfoText.text += text.Get("OtherPassword_0004") + "\n";
        InfoText.text += text.Get("OtherPassword_0005");

        EntryText.text = text.Get("OtherPassword_0006");

        ButtonLabel.text = text.Get("Common_0003");

        // In input mode the button opens a closing dialog with the confirmation text, a
        // blue/cancel layout and the common button text. The lambda captures the text table from
        // this call.
        Onclick = () =>
        {
            DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);

            dia.SetText(text.Get("OtherPassword_0007"), false);
            dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dia.SetButtonText(text.Get("Common_0001"));
        };
    }

    public void OpenKeyboard()
    {
        // The typed text is read in Update once the keyboard closes.
        m_keyboard = TouchScreenKeyboard.Open(string.Empty);
        return;
    }

    public void ClickButton()
    {
        if (Onclick != null)
        {
            Onclick();
            return;
        }
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
    }
}
