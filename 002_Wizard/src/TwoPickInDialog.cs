/*
 * Runs the dialog where the player picks how to pay for a two-pick entry: ticket, rupy or crystal.
 * Start fills the labels from arena data entry 0 and PlayerStaticData, and disables the ticket and
 * rupy buttons when the cost exceeds what is held. Each pay callback opens a confirmation dialog
 * holding a TwoPickBuyDialog, records the chosen mode and pay type in TwoPickUI's static fields,
 * and routes the confirm button to _InTwoPick. ParentDialog must be set by the creator before a
 * callback or _InTwoPick uses it.
 */
using UnityEngine;

using Wizard ;


public class TwoPickInDialog : MonoBehaviour {

	#region 定数

	private const int TWO_PICK_DATA_INDEX 	= 0 ;					// ツーピック情報取得用インデックス
	/// <summary>
	/// Passed to SetPanelDepth for each confirmation dialog opened by the pay callbacks.
	/// </summary>
	private const int CHECK_DIALOG_DEPTH 	= 10 ;					// 確認ダイアログのデプス値

	#endregion

	#region 変数

	[SerializeField]
	private GameObject BuyDialogObject	= null ;

	[SerializeField]
	private UILabel MainText		= null ;

	[SerializeField]
	private UIButton		TicketButton	= null ;
	[SerializeField]
	private UIButton		RupyButton	= null ;
	[SerializeField]
	private UIButton		CrystalButton	= null ;

	[SerializeField]
	private	UILabel			TicketHaveTitle	= null ;
	[SerializeField]
	private	UILabel			TicketHaveNum	= null ;
	[SerializeField]
	private	UILabel			TicketHaveUnit	= null ;
	[SerializeField]
	private	UILabel			TicketButtonTitle	= null ;
	[SerializeField]
	private	UILabel			TicketButtonSubTitle	= null ;
	[SerializeField]
	private	UILabel			TicketButtonUseNum	= null ;
	[SerializeField]
	private	UILabel			RupyHaveTitle	= null ;
	[SerializeField]
	private	UILabel			RupyHaveNum	= null ;
	[SerializeField]
	private	UILabel			RupyHaveUnit	= null ;
	[SerializeField]
	private	UILabel			RupyButtonTitle	= null ;
	[SerializeField]
	private	UILabel			RupyButtonSubTitle	= null ;
	[SerializeField]
	private	UILabel			RupyButtonUseNum	= null ;
	[SerializeField]
	private	UILabel			CrystalHaveTitle	= null ;
	[SerializeField]
	private	UILabel			CrystalHaveNum	= null ;
	[SerializeField]
	private	UILabel			CrystalHaveUnit	= null ;
	[SerializeField]
	private	UILabel			CrystalButtonTitle	= null ;
	[SerializeField]
	private	UILabel			CrystalButtonSubTitle	= null ;
	[SerializeField]
	private	UILabel			CrystalButtonUseNum	= null ;

	#endregion

	//--------------------------------------------------
	// プロパティ
	//--------------------------------------------------

	public DialogBase ParentDialog { get; set; }

	//--------------------------------------------------
	// Unity standard methods.
	//--------------------------------------------------

	// Use this for initialization
	void Start()
	{
		SystemText	text		= Data.SystemText ;

		this.MainText.text			= text.Get("Arena_0035") ;
		this.TicketHaveTitle.text	= text.Get("Arena_0037") ;
		this.TicketHaveNum.text		= Data.ArenaActiveList.dataArray[0].ticketNum.ToString() ;
		this.TicketHaveUnit.text	= text.Get("Common_0117") ;
		this.TicketButtonTitle.text		= text.Get("Arena_0004") ;
		this.TicketButtonSubTitle.text	= text.Get("Arena_0038") ;
		this.TicketButtonUseNum.text	= Data.ArenaActiveList.dataArray[0].ticketCost.ToString() ;
		this.RupyHaveTitle.text		= text.Get("Shop_0065") ;
		this.RupyHaveNum.text		= PlayerStaticData.UserRupyCount.ToString() ;
		this.RupyHaveUnit.text		= text.Get("Common_0120") ;
		this.RupyButtonTitle.text		= text.Get("Arena_0036") ;
		this.RupyButtonSubTitle.text	= text.Get("Shop_0062") ;
		this.RupyButtonUseNum.text	= Data.ArenaActiveList.dataArray[0].rupyCost.ToString() ;
		this.CrystalHaveTitle.text	= text.Get("Shop_0064") ;
		this.CrystalHaveNum.text	= PlayerStaticData.UserCrystalCount.ToString() ;
		this.CrystalHaveUnit.text	= text.Get("Common_0116") ;
		this.CrystalButtonTitle.text		= text.Get("Arena_0023") ;
		this.CrystalButtonSubTitle.text	= text.Get("Shop_0061") ;
		this.CrystalButtonUseNum.text	= Data.ArenaActiveList.dataArray[0].cost.ToString() ;

		// The comparison is strict, so holding exactly the cost keeps the button usable; e.g. with
		// a cost of 1, holding 1 stays enabled and holding 0 disables it.
		if( Data.ArenaActiveList.dataArray[0].ticketCost > Data.ArenaActiveList.dataArray[0].ticketNum )
		{
			this._SetButtonDisable( this.TicketButton, this.TicketButtonTitle );
		}

		// The crystal button is not disabled here; its shortage is handled when it is clicked, in
		// CrystalInButtonCallBack.
		if(  Data.ArenaActiveList.dataArray[0].rupyCost > PlayerStaticData.UserRupyCount )
		{
			this._SetButtonDisable( this.RupyButton, this.RupyButtonTitle );
		}

		return ;
	}

	//--------------------------------------------------
	// Protected methods.
	//--------------------------------------------------

	protected void _SetButtonDisable( UIButton in_Button, UILabel in_Label )
	{
		in_Button.GetComponent<UIButton>().isEnabled	= false ;
		in_Label.color		= LabelDefine.TEXT_COLOR_BUTTON_DISABLE ;

		// Requires a TweenColor component on the button's object; without one GetComponent finds
		// nothing and this line throws.
		in_Button.GetComponent<TweenColor>().duration = 0.0f ;
	}


	//--------------------------------------------------
	// Callbacks.
	//--------------------------------------------------

	public void TicketInButtonCallBack()
	{
		// The held count is read at click time, so it reflects the arena data as it stands when
		// the button is pressed.
		int ownItemNum = Data.ArenaActiveList.dataArray[0].ticketNum;

		SystemText systemText = Wizard.Data.SystemText;

		GameMgr.GetIns().GetSoundMgrIns().PlaySe (Se.TYPE.SYS_BTN_DECIDE);
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetTitleLabel(systemText.Get("Arena_0005"));
		dialog.SetPanelDepth(CHECK_DIALOG_DEPTH);

		TwoPickBuyDialog soul = GameObject.Instantiate(BuyDialogObject).GetComponent<TwoPickBuyDialog>();
		dialog.SetObj(soul.gameObject);
		
		// The confirmation shows the cost, the current holding and the holding after paying, which
		// TwoPickBuyDialog computes from these two numbers.
		soul.SetTicketConfirmDialog(Data.ArenaActiveList.dataArray[0].ticketCost ,ownItemNum);
		
		// Confirming calls _InTwoPick, which closes the pay-selection dialog and switches scenes.
		dialog.onPushButton1 = new System.Action(_InTwoPick);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Arena_003_Button"), null, null);
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;

		// Mode and pay type are written when the confirmation opens, not when it is confirmed, so
		// they keep the last chosen option even if the player cancels.
		TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK ;
		TwoPickUI.payType = TwoPickUI.eARENA_PAY.TICKET ;
	}

	public void CrystalInButtonCallBack()
	{
		// Crystal shortage is checked at click time; on shortage no confirmation opens and mode
		// and payType are left unchanged.
		if(  Data.ArenaActiveList.dataArray[0].cost > PlayerStaticData.UserCrystalCount )
		{   // クリスタル不足ポップアップの生成
			var obj = ShopCommonUtility.CreateCrystalShortagePopup();

            //クリスタル不足ポップアップのボタン設定
            obj.onPushButton1 += () =>
            {
                // Pressing the popup's first button also closes the pay-selection dialog through
                // ParentDialog.
                ParentDialog.Close();
            };
        }
		else 
		{
			int ownItemNum = PlayerStaticData.UserCrystalCount;

			SystemText systemText = Wizard.Data.SystemText;

			GameMgr.GetIns().GetSoundMgrIns().PlaySe (Se.TYPE.SYS_BTN_DECIDE);
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(systemText.Get("Arena_0005"));
			dialog.SetPanelDepth(CHECK_DIALOG_DEPTH);

			TwoPickBuyDialog soul = GameObject.Instantiate(BuyDialogObject).GetComponent<TwoPickBuyDialog>();
			dialog.SetObj(soul.gameObject);
			
			soul.SetClystalConfirmDialog(Data.ArenaActiveList.dataArray[0].cost ,ownItemNum);
			
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(systemText.Get("Dia_Arena_004_Button"), null, null);
			dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
			// Same flow as the ticket path, but the held amount comes from PlayerStaticData and
			// the cost from the arena entry's cost field.
			dialog.onPushButton1 = new System.Action(_InTwoPick);
			
			TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK ;
			TwoPickUI.payType = TwoPickUI.eARENA_PAY.CRYSTAL ;
		}
		return ;
	}

	public void RupyInButtonCallBack()
	{
		// Rupy holdings come from PlayerStaticData rather than from arena data.
		int ownItemNum = PlayerStaticData.UserRupyCount;

		SystemText systemText = Wizard.Data.SystemText;

		GameMgr.GetIns().GetSoundMgrIns().PlaySe (Se.TYPE.SYS_BTN_DECIDE);
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetTitleLabel(systemText.Get("Arena_0005"));
		dialog.SetPanelDepth(CHECK_DIALOG_DEPTH);

		TwoPickBuyDialog soul = GameObject.Instantiate(BuyDialogObject).GetComponent<TwoPickBuyDialog>();
		dialog.SetObj(soul.gameObject);
		
		soul.SetRupyConfirmDialog(Data.ArenaActiveList.dataArray[0].rupyCost, ownItemNum);
		
		dialog.onPushButton1 = new System.Action( _InTwoPick );
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Dia_Arena_005_Button"), null, null);
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;

		TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK ;
		TwoPickUI.payType = TwoPickUI.eARENA_PAY.RUPY ;
	}

	protected void _InTwoPick()
    {
		// Closes the pay-selection dialog held in ParentDialog, then switches to the TwoPick
		// scene; ParentDialog must be non-null here.
		this.ParentDialog.CloseWithoutSelect();

		UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.TwoPick, null ) ;
	}
}
