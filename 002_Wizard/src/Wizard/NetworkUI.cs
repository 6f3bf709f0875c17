/*
 * Implements the network layer's UI hooks: the loading overlay, text lookup, scene changes and
 * every kind of network error dialog. One shared instance is created lazily through GetInstance.
 * The keepLastRequest flag stops a second retry or my-page dialog from opening while one is
 * showing, and the dialog's close callback clears it again. Most builders store the dialog they
 * open in _errorDialog so that CloseErrorDialog can dismiss it. Hand-built dialogs route their
 * buttons to the network manager's game object, while the rest come from the ErrorDialog catalog,
 * looked up by result code or by string id.
 */
using Cute;
using Wizard.ErrorDialog;

namespace Wizard
{
    public class NetworkUI : INetworkUI
    {
        /// <summary>
        /// Panel depth given to every hand-built error dialog so that it draws above the other UI.
        /// </summary>
        private const int DEAPTH = 6000;
        /// <summary>
        /// Result code passed to the catalog when a new app version must be fetched from the store.
        /// </summary>
        private const int PC_ERROR_NEW_VERSION_AVAILABLE = 214;	// 新バージョンがリリースされています。

        /// <summary>
        /// Created on the first GetInstance call. The constructor is public, so other instances can
        /// still be created separately.
        /// </summary>
        private static NetworkUI instance;
        private DialogBase _errorDialog;

        /// <summary>
        /// True while a retry or my-page error dialog is open. Those two builders return early when
        /// it is set, and their close callbacks reset it.
        /// </summary>
        public bool keepLastRequest;

        public NetworkUI()
        {
            keepLastRequest = false;
        }

        public static NetworkUI GetInstance()
        {
            if (instance == null)
            {
                instance = new NetworkUI();
            }

            return instance;
        }

        public bool IsKeepLastRequest()
        {
            return keepLastRequest;
        }

        public void SetKeepLastRequest(bool flag)
        {
            keepLastRequest = flag;
        }

        /// <summary>
        /// Both branches make the same call with the same arguments, so the result does not depend
        /// on notEditor.
        /// </summary>
        public void StartLoading(bool notEditor)
        {
            if (notEditor)
            {
                UIManager.GetInstance().createInSceneCenterLoading(true, false, false); // Tips無し通信中スクリーン
            }
            else
            {
                UIManager.GetInstance().createInSceneCenterLoading(true, false, false); // タップでモーダル表示ではない！
            }
        }

        public void StopLoading()
        {
            UIManager.GetInstance().closeInSceneCenterLoading(false);
        }

        /// <summary>
        /// Looks up a system text by id and falls back to the id itself when the text is missing or
        /// empty. For example, an unknown "System_0012" would show as "System_0012" on the button.
        /// </summary>
        public string GetText(string code)
        {
            string text = string.Empty;
            
            SystemText SystemText = Data.SystemText;
            text = SystemText.Get(code);

            // なかった時
            if (string.IsNullOrEmpty(text))
            {
                text = code;
            }

            return text;
        }

        public void GoToMypage() 
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
        }

        public void SoftwareRest()
        {
            SoftwareReset.exec();
        }

        //-------------------------------------------------
        // /*<summary>
        // リトライとタイトルに戻る選択肢これるダイアログ
        // </summary>*/
        //-------------------------------------------------
        public void OpenRetryAndToTitleErrorPopUp(string title, string message, string errorCode)
        {
            // Stops duplicate dialogs when several failed requests report at once; only the first
            // one opens a dialog.
            if (keepLastRequest)
            {
                return;
            }

            // Set before the dialog is built and cleared only by OnClose, so while this dialog is
            // open every later retry or my-page popup is dropped.
            keepLastRequest = true;

            // ローディングを止める
            UIManager.GetInstance().closeInSceneCenterLoading(true);

            // This dialog is not stored in _errorDialog, so CloseErrorDialog does not close it.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH);

            // タイトルをセット
            dialog.SetTitleLabel(title);

            // メッセージをセット
            dialog.SetText(message, false);

            // The two button responses go to the network manager's game object under the names
            // "Retry" and "ReturnToTitle", in the same order as the blue and gray buttons set
            // below.
            dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "Retry", "ReturnToTitle", string.Empty, string.Empty);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(GetText("System_0012"), GetText("System_0006"));
            dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

            // コンタクトボタンを表示する
            dialog.SetVisibleContactButton(true, errorCode);

            // Re-arms the guard so that the next failure can open a dialog again.
            dialog.OnClose = delegate
            {
                keepLastRequest = false;
            };
        }

        //-------------------------------------------------
        // /*<summary>
        // マイページに戻るエラーダイアログ
        // </summary>*/
        //-------------------------------------------------
        public void OpenGoToMypageErrorPopUp(string title, string message, string errorCode)
        {
            // Uses the same guard as the retry dialog, so only one of the two can be open at a
            // time.
            if (keepLastRequest)
            {
                return;
            }

            keepLastRequest = true;

            // ローディングを止める
            UIManager.GetInstance().closeInSceneCenterLoading(true);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH);

            // タイトルをセット
            dialog.SetTitleLabel(title == string.Empty ? GetText("Error_0002") : title);

            // メッセージをセット
            dialog.SetText(message == string.Empty ? GetText("System_0011") : message, false);

            dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "GoToMypage", string.Empty, string.Empty, string.Empty);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialog.SetButtonText(GetText("System_0010"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

            // コンタクトボタンを表示する
            dialog.SetVisibleContactButton(true, errorCode);

            dialog.OnClose = delegate
            {
                keepLastRequest = false;
            };

            // Stored so that CloseErrorDialog can dismiss it; this replaces any earlier reference
            // without closing that dialog.
            _errorDialog = dialog;
        }

        //-------------------------------------------------
        // /*<summary>
        // タイトルに戻るエラーダイアログ
        // </summary>*/
        //-------------------------------------------------
        public void OpenGoToTitleErrorPopUp(string title, string message, string errorCode)
        {
            // Clears the guard instead of checking it, so a return-to-title dialog always opens,
            // even over a retry or my-page dialog. No OnClose callback is set here.
            keepLastRequest = false;

            // ローディングを止める
            UIManager.GetInstance().closeInSceneCenterLoading(true);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH);

            // タイトルをセット
            dialog.SetTitleLabel(title);

            // メッセージをセット
            dialog.SetText(message, false);

            dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "ReturnToTitle", string.Empty, string.Empty, string.Empty);

            // When the title is the localized System_0022 text, the dialog gets the plain OK
            // layout and keeps its default button text and sound.
            if (title == GetText("System_0022"))
            {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            }
            else
            {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
                dialog.SetButtonText(GetText("System_0006"));
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            }

            // コンタクトボタンを表示する
            dialog.SetVisibleContactButton(true, errorCode);

            _errorDialog = dialog;
        }

        //-------------------------------------------------
        // /*<summary>
        // 強制終了のエラーダイアログ
        // </summary>*/
        //-------------------------------------------------
        public void OpenCloseOnlyErrorPopUp(int resultCode)
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenAccountBlockErrorPopUp(int resultCode)
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenOtherServerErrorPopUp(int resultCode)
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        //=============================================================================
        // /*<summary>
        // 実機用のエラーダイアログ
        // </summary>*/
        //=============================================================================
        public void OpenGotoStoreErrorPopup()
        {
            // The new-version dialog comes from the catalog, using the fixed result code above.
            _errorDialog = Wizard.ErrorDialog.Dialog.Create(PC_ERROR_NEW_VERSION_AVAILABLE);
        }

        public void OpenRetryFailErrorPopup()
        {
            // Clears the guard because this dialog offers only a return to the title.
            keepLastRequest = false;

            // Opens a fade with no callback before stopping the loader; unlike the other builders,
            // this one also passes false to CreateDialogClose.
            UIManager.GetInstance().CreatFadeOpen(null);
            UIManager.GetInstance().closeInSceneCenterLoading(true);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);

            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH);

            // タイトルをセット
            dialog.SetTitleLabel(GetText("Error_0002"));

            // メッセージをセット
            dialog.SetText(GetText("System_0018"), false);
            dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "ReturnToTitle", string.Empty, string.Empty, string.Empty);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialog.SetButtonText(GetText("System_0006"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

            _errorDialog = dialog;
        }

        public void OpenTimeOutErrorPopUp()
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create("TIMEOUT");
        }

        public void OpenHttpStatusErrorPopUp()
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create("COMMUNICATION");
        }

        public void OpenResourceVersionUpPopUp()
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create("RES_VERSION_UP");
        }

        public void OpenSessionErrorPopUp()
        {
            // The session error dialog is picked by the fixed result code 201 from the catalog.
            _errorDialog = Wizard.ErrorDialog.Dialog.Create(201);
        }

        /// <summary>
        /// Delegates to NetworkDefine's close-only code table.
        /// </summary>
        public bool isCloseDialogGroupError(int resultCode)
        {
            return NetworkDefine.IsCloseOnlyDialogError(resultCode);
        }

        public void OpenAllMaintenancePopUp(int resultCode, string endTime)
        {
            SystemText SystemText = Data.SystemText;

            // With no end time, the urgent-maintenance entry is used and its body is filled with
            // the Common_0118 text. Otherwise the entry for resultCode is used, with the end time
            // converted to local time in the long time-and-date format.
            if (string.IsNullOrEmpty(endTime))
            {
                string id = "URGENCY_MAINTENANCE";
                Wizard.ErrorDialog.Data FindData = Wizard.ErrorDialog.Dialog.FindData(id);
                DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(id);

                // The catalog dialog's default body is replaced by the same body id formatted with
                // the argument.
                dialog.SetText(SystemText.Get(FindData.BodyId, new[] { SystemText.Get("Common_0118") }), false);
                _errorDialog = dialog;
            }
            else
            {
                Wizard.ErrorDialog.Data FindData = Wizard.ErrorDialog.Dialog.FindData(resultCode);
                DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(resultCode);

                dialog.SetText(
                    SystemText.Get(FindData.BodyId,
                        new[] { ConvertTime.ToLocal(endTime, ConvertTime.FORMAT.TIME_DATE_LONG) }), false);
                _errorDialog = dialog;
            }
        }

        public void OpenStrictServerErrorPopUp(int resultCode)
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenEachFunctionMaintenancePopUp(int resultCode)
        {
            _errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenSocialServiceNoResponseErrorPopup()
        {
            SystemText SystemText = Data.SystemText;
            DialogBase dialog = Wizard.ErrorDialog.Dialog.Create("SOCIAL_SERVICE_NO_RESPONSE");

            // The social service's name is put into the catalog body so the message names the
            // service that did not answer.
            string serviceName = SocialServiceUtility.GetSocialServiceName();
            Wizard.ErrorDialog.Data FindData = Wizard.ErrorDialog.Dialog.FindData("SOCIAL_SERVICE_NO_RESPONSE");

            dialog.SetText(SystemText.Get(FindData.BodyId, new[] { serviceName }), false);
            _errorDialog = dialog;
        }

        /// <summary>
        /// Safe to call when no dialog is stored; the field is always reset to null afterwards.
        /// </summary>
        public void CloseErrorDialog()
        {
            if (_errorDialog != null)
            {
                _errorDialog.Close();
            }

            _errorDialog = null;
        }
    }
}
