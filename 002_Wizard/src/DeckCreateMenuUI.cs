/*
 * Runs a deck-creation menu with four routes: a blank deck, a copy of an existing deck, an import
 * by deck code, or an auto-filled deck. The blank and auto routes go straight to class selection
 * in deck-edit mode. The copy and code routes open dialogs and hide this menu's panel until those
 * dialogs close. The code route enables OK only once enough characters are typed, then fetches the
 * deck over the network, confirms, and opens card editing with a temporary DeckData. In convention
 * mode, decks whose class is in the convention class list are blocked, and the classes of existing
 * custom decks are recorded for class selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.DeckCardEdit;

public class DeckCreateMenuUI : MonoBehaviour 
{
    /// <summary>
    /// OnChangeCodeInput keeps the OK button disabled while the input is shorter than this, so
    /// three characters leave it off and four enable it.
    /// </summary>
    public const int DECK_CODE_LENGTH_MIN = 4;
	[SerializeField] private UIButton m_btnCreateNew;
	[SerializeField] private UIButton m_btnCopy;
	[SerializeField] private UIButton m_btnDeckCode;
    [SerializeField] private UIButton m_btnAutoDeck;

    [SerializeField] private DeckCopyDialog _deckCopyDialogPrefab;

    /// <summary>
    /// These are kept in fields because returnCodeInput and OnChangeCodeInput read them after
    /// OnClickDeckCode has returned, and each click on the code button replaces them.
    /// </summary>
    private DialogBase m_nameEditDialog = null;
    private string m_deckCode = null;
    private UIInput _deckCodeInput = null;

	public System.Action OnSelectFinally {get; set;}

	/// <summary>
	/// This is a write-only switch for the panel of this object's UIWidget, and it does nothing
	/// when there is no widget or no panel. Dialog handlers set it to false on opening and back to
	/// true on close or cancel.
	/// </summary>
	private bool Visible {set {
			var widget = GetComponent<UIWidget>();
			if (widget != null && widget.panel != null) {
				widget.panel.enabled = value;
			}
		}}

	// Use this for initialization
	void Start () {

		// Each handler is assigned with = rather than added, so it replaces any earlier onClick on
		// that button.
		UIEventListener.Get(this.m_btnCreateNew.gameObject).onClick = this.OnClickCreateNew;
		UIEventListener.Get(this.m_btnCopy.gameObject).onClick = this.OnClickCopy;
        UIEventListener.Get(this.m_btnDeckCode.gameObject).onClick = this.OnClickDeckCode;
        UIEventListener.Get(this.m_btnAutoDeck.gameObject).onClick = this.OnClickAutoDeck;
    }

	private void OnClickCreateNew ( GameObject g )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON);

		ClassSelectionPage.Mode = ClassSelectionPage.eMode.DeckEdit;
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage);

		OnSelectFinally.Call();

        // In convention mode, the classes already used by entered decks are recorded after the
        // scene change is requested, so class selection can read them.
        if (Convention.Offline.IsConventionMode) {
            SetUsedClassIdList();
        }
    }

	private void OnClickCopy ( GameObject g )
	{
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        //「コピー・カスタム」ダイアログ表示
        DialogBase deckSelectDialog;
        if (Convention.Offline.IsConventionMode) {
            // Only convention mode passes DeckSelectHandler, which lets each listed deck frame be
            // customised. In both modes, returnDeckSelect receives the deck the player picks.
            deckSelectDialog = UIManager.GetInstance().CreateDeckDialog(0, false, Data.SystemText.Get("Card_0109"), returnDeckSelect, true, DeckSelectHandler);
        } else {
            deckSelectDialog = UIManager.GetInstance().CreateDeckDialog(0, false, Data.SystemText.Get("Card_0109"), returnDeckSelect, true,null);
        }
        
        deckSelectDialog.SetPanelDepth(12);
        deckSelectDialog.OnCloseStart = () =>
        {
            Visible = true;
        };
        Visible = false;
    }

    /// <summary>
    /// Scans the convention class list for the deck's class. With a list of [1, 3] and a deck of
    /// class 3, the frame gets the RoomBattle_0085 label and _notSelect is set. With no match, an
    /// unmodified customise object is returned.
    /// </summary>
    public DeckListMenuUI.DeckFrameCustomise DeckSelectHandler(DeckData deck) {
        DeckListMenuUI.DeckFrameCustomise customise = new DeckListMenuUI.DeckFrameCustomise();

        bool match = false;
        List<int> conventionClassList = GameMgr.GetIns().GetDataMgrIns().GetConventionDeckClassList();
        for (int j = 0; j < conventionClassList.Count; j++) {
            if (conventionClassList[j] == deck.GetDeckClassID()) {
                match = true;
                break;
            }
        }

        if (match) {
            customise.SetText(Data.SystemText.Get("RoomBattle_0085"), LabelDefine.TEXT_COLOR_NORMAL);
            customise._notSelect = true;
            return customise;
        }

        return customise;
    }

    private void OnClickDeckCode ( GameObject g )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON);

        //デッキコード入力
        m_nameEditDialog = UIManager.GetInstance().CreateInputDialogClose(16, 16, UIInput.KeyboardType.EmailAddress);
        m_nameEditDialog.InputAreaObjs.labels[2].text = Data.SystemText.Get("Card_0110");
        m_nameEditDialog.InputAreaObjs.labels[3].text = string.Empty;
        m_nameEditDialog.SetTitleLabel(Data.SystemText.Get("Card_0111"));
        // The callback is given to the dialog as the method name string "returnCodeInput", so
        // renaming that method means changing this string too.
        m_nameEditDialog.SetReturnMsg(this.gameObject, "returnCodeInput", string.Empty, string.Empty, string.Empty);
        m_nameEditDialog.SetPanelDepth(2000);
        m_nameEditDialog.onCloseWithoutSelect = () =>
        {
            Visible = true;
        };
        // The first flag disables the OK button at the start. It is only re-enabled through
        // OnChangeCodeInput, so if no UIInput is found below, OK stays disabled.
        m_nameEditDialog.SetButtonDisable(true, false, false, false);
        Visible = false;
        _deckCodeInput = m_nameEditDialog.GetComponentInChildren<UIInput>();
        if (_deckCodeInput != null) {
            _deckCodeInput.onChange.Add(new EventDelegate(OnChangeCodeInput));
        }
    }

	private void OnClickAutoDeck (GameObject g )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON);

		//オート：最初からとりあえず10枚入っているデッキ
		DeckCardEditUI.IsCreateAuto = true;
        // IsCreateAuto is set before the scene change, so card editing starts with the auto-filled
        // deck instead of an empty one.
        ClassSelectionPage.Mode = ClassSelectionPage.eMode.DeckEdit;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage);

        OnSelectFinally.Call();

        if (Convention.Offline.IsConventionMode) {
            SetUsedClassIdList();
        }
    }

    void returnDeckSelect(DeckData deck)
    {
        var systemText = Data.SystemText;
        // The message body comes from a fresh instance of the prefab, which the dialog hosts via
        // SetObj.
        var content = Instantiate(_deckCopyDialogPrefab.gameObject).GetComponent<DeckCopyDialog>();
        content.SetText(systemText.Get("Card_0112", deck.GetDeckName()));

        var dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetTitleLabel(systemText.Get("Card_0121"));
        dialog.SetObj(content.gameObject);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetButtonText(systemText.Get("Card_0122"));
        // On confirm, the chosen deck goes into the static CopySrcDeckData. The stored preference
        // decides whether skin and sleeve are copied too. The deck window is then closed before
        // the scene moves to card editing.
        dialog.onPushButton1 = () =>
        {
            DeckCardEditUI.CopySrcDeckData = deck;
            DeckCardEditUI.IsCopySkinAndSleeve = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_COPY_SLEEVE_AND_SKIN);
            UIManager.GetInstance().closeDeckWindow();
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
            OnSelectFinally.Call();
        };
        dialog.SetPanelDepth(100);
    }

    /// <summary>
    /// 入力文字が4文字以上ならOKボタンを活性化
    /// </summary>
    public void OnChangeCodeInput()
    {
        m_nameEditDialog.SetButtonDisable(_deckCodeInput.value.Length < DECK_CODE_LENGTH_MIN, false, false, false);
    }

    /// <summary>
    /// デッキコード入力ダイヤログの閉じたときに呼ばれる
    /// </summary>
    void returnCodeInput()
    {
        // デッキコードをAPI
        m_deckCode = m_nameEditDialog.InputAreaObjs.labels[0].text;
        // The code is read from the dialog's first label, not from _deckCodeInput.value. The
        // network coroutine gets one success callback and both failure overloads.
        GetDeckDataFromCodeTask task = new GetDeckDataFromCodeTask();
        task.SetParameter(m_deckCode);
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnSuccessDeckCodeInfo, OnFailedDeckCodeInfo, OnFailedDeckCodeInfo, false, false, true));
    }

    /// <summary>
    /// デッキ情報にデータが入りました。
    /// デッキ追加確認ダイアログを表示。
    /// </summary>
    private void OnSuccessDeckCodeInfo(NetworkTask.ResultCode errorcode)
    {
        // The dialog is created before the class check, so either branch only fills it in.
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        // イベント封印クラスチェック。
        bool match = false;
        // Outside convention mode, match stays false and the import always goes ahead. Inside it,
        // the class id from Data.DeckDataFromDeckCode is checked against the convention class
        // list.
        if (Convention.Offline.IsConventionMode) {
            //コンベンションでの使用可能クラスリスト
            List<int> conventionClassList = GameMgr.GetIns().GetDataMgrIns().GetConventionDeckClassList();

            for (int j = 0; j < conventionClassList.Count; j++) {
                if (conventionClassList[j] == Data.DeckDataFromDeckCode.clan_id) {
                    match = true;
                    break;
                }
            }
        }
        if (match) {
            dialog.SetTitleLabel(Data.SystemText.Get("ErrorHeader_10002"));
            dialog.SetText(Data.SystemText.Get("Arena_0067"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetPanelDepth(2000);
            dialog.SetSize(DialogBase.Size.M);
            // A rejected import ends here: closing the error dialog finishes the menu flow without
            // opening card editing.
            dialog.OnClose = () => {
                OnSelectFinally.Call();
            };
        } else {
            dialog.SetTitleLabel(Data.SystemText.Get("Card_0142"));
            //デッキ構築テキスト
            dialog.SetText(Data.SystemText.Get("Card_0115"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetPanelDepth(2000);
            dialog.OnCloseStart = ChangeViewFromDeckCode;
        }
    }

    /// <summary>
    ///  デッキ情報の取得に失敗.
    /// </summary>
    private void OnFailedDeckCodeInfo(NetworkTask.ResultCode errorcode)
    {
        OnSelectFinally.Call();
    }
    /// <summary>
    /// This overload exists for callers that report a raw integer. It casts the value to ResultCode
    /// and forwards it, so both failure paths end the menu flow the same way.
    /// </summary>
    private void OnFailedDeckCodeInfo(System.Int32 errorcode)
    {
        OnFailedDeckCodeInfo((NetworkTask.ResultCode)errorcode);
    }

    /// <summary>
    /// デッキコードの読み込みが成功した場合はクラス選択から始まる
    /// </summary>
    private void ChangeViewFromDeckCode()
    {
        //一時的にカードデータ設定

        var deckData = new DeckData();
        // The temporary deck takes the fetched class and cards, with an empty name and the default
        // sleeve. It is marked complete and available so card editing accepts it as a source.
        deckData.SetDeckClassID(Data.DeckDataFromDeckCode.clan_id);  // デッキコードからクラスID取得
        deckData.SetDeckName(string.Empty);
        deckData.SetDeckSleeveID(DeckData.DEFAULT_SLEEVE_ID);
        deckData.SetDeckIsComplete(true);
        deckData.SetDeckIsAvailable(true);
        deckData.SetCardIdList(Data.DeckDataFromDeckCode.card_ids.ToList());

        // IsCreatedByBuilder tells card editing that this source deck came from a deck code rather
        // than from a saved deck.
        DeckCardEditUI.CopySrcDeckData = deckData; // 編集の時に使う
        DeckCardEditUI.IsCreatedByBuilder = true;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
        OnSelectFinally.Call();
    }

    /// <summary>
    /// The list is rebuilt from scratch on each call by checking the first DeckEntryNum custom-deck
    /// slots. Slots with no cards are skipped, and two decks of the same class add that class id
    /// twice.
    /// </summary>
    private void SetUsedClassIdList() {
        ClassSelectionPage.UsedClassIdList.Clear();
        for (int i = 0; i < Data.ArenaActiveList.FreeConvention.DeckEntryNum; i++) {
            DeckData deckData = GameMgr.GetIns().GetDataMgrIns().GetCustomDeck_UsingOffset(i, true);
            if (!deckData.IsNoCard()) {
                ClassSelectionPage.UsedClassIdList.Add(deckData.GetDeckClassID());
            }
        }
    }
}
