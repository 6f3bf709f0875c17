/*
 * Builds the title screen's option menu. Start fills the three button labels from system text and
 * binds each button, so no click reaches the menu before Start has run. The cache-clear button
 * opens a confirm dialog whose blue button sends the "ClearCache" message to ParentObject. The
 * news and support buttons play the click sound and open their UIManager views. The quit button is
 * forced visible and exits the application.
 */
using UnityEngine;

using Wizard;

public class TitleMenu : MonoBehaviour
{
	[SerializeField]
	protected UIButton BtnCacheClear;

  [SerializeField]
  protected UILabel CacheClearLabel;

  [SerializeField]
  protected UIButton BtnNewInfo;

  [SerializeField]
  protected UILabel NewInfoLabel;

  [SerializeField]
  protected UIButton BtnCs;

  [SerializeField]
  protected UILabel CsLabel;

  [SerializeField]
  protected UIButton _quitBtn;


	/// <summary>
	/// The title screen assigns itself here right after it instantiates the menu, so the confirm
	/// dialog's ClearCache message reaches TitleUI.
	/// </summary>
	public GameObject ParentObject;

  DialogBase dia;

	private void Start() 
	{
    SystemText text = Data.SystemText;
    CacheClearLabel.text = text.Get( "Title_0007" );
    NewInfoLabel.text = text.Get( "Common_0036" );
    CsLabel.text = text.Get( "OtherTop_0007" );

    EventDelegate.Add( BtnCacheClear.onClick, new EventDelegate.Callback( this.ShowCacheClearInfo) );
    EventDelegate.Add( BtnNewInfo.onClick, new EventDelegate.Callback( this.ShowWebViewInfo ) );
    EventDelegate.Add( BtnCs.onClick, new EventDelegate.Callback( this.ShowFAQInfo ) );

		_quitBtn.gameObject.SetActive(true);
		EventDelegate.Add(_quitBtn.onClick, new EventDelegate.Callback(Application.Quit));
	}

	/// <summary>
	/// 新着情報WebViewを表示する
	/// </summary>
	public void ShowWebViewInfo()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

		UIManager.GetInstance().OpenWebView(UIManager.WebViewType.INFO);
	}

	/// <summary>
	/// FAQを表示する
	/// </summary>
	private void ShowFAQInfo()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
		UIManager.GetInstance().CreateSupportDialog();
	}

	/// <summary>
	/// キャッシュクリア確認を表示する
	/// </summary>
	private void ShowCacheClearInfo()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );

		SystemText text = Data.SystemText;
		dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetSize( DialogBase.Size.M );
		dia.SetTitleLabel(text.Get("Title_0007"));
		dia.SetText(text.Get("Title_0008"), false);
		dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dia.SetButtonText(text.Get("Dia_Title_001_Button"));
		dia.SetReturnMsg(this.ParentObject, "ClearCache", "", "", ""); 
		// Depth 3000 keeps the confirm dialog above the menu dialog, which the title screen opens
		// at depth 1.
		dia.SetPanelDepth(3000);
	}
}
