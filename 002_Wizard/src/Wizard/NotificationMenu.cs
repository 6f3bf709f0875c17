namespace Wizard
{
    using UnityEngine;

    /// <summary>
    /// 「設定」画面（Notification）
    /// </summary>
    public class NotificationMenu : UIBase
    {
        /// <summary> レビュー記入画面のPrefab </summary>
        [SerializeField]
        private GameObject _ratingPrefab;

        /// <summary> レビューを記入するボタン </summary>
        [SerializeField]
        private GameObject _ratingButton;

        #region 初期化処理

        /// <summary>
        /// オブジェクトの初期化
        /// </summary>
        private void Awake()
        {
            // 韓国語の場合は、レビューを許可する
            if (Cute.CustomPreference.GetLanguage() == Global.LANG_TYPE.Kor.ToString())
            {
                _ratingButton.SetActive(true);
            }
            else
            {
                _ratingButton.SetActive(false);
            }
        }

        #endregion

        #region ボタンのイベント

        /// <summary>
        /// 利用規約ボタン押下時の処理
        /// </summary>
        public void OnBtnTOS()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.TOS, null, null);
        }

        /// <summary>
        /// 権利表記ボタン押下時の処理
        /// </summary>
        public void OnBtnCopyright()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.COPYRIGHT, null, null);
        }

        /// <summary>
        /// プライバシーポリシーボタン押下時の処理
        /// </summary>
        public void OnBtnPrivacyPolicy()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.PRIVACY_POLICY, null, null);
        }

        /// <summary>
        /// レビュー項目ボタン押下時の処理
        /// </summary>
        public void OnBtnRating()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Requires the direct parent to carry a DialogBase component. The parent is only
            // hidden, not closed, so it can be shown again afterwards.
            var parentDialog = transform.parent.GetComponent<DialogBase>();
            parentDialog.SetDisp(false);

            var close        = UIManager.GetInstance().CreateDialogClose(false);

            close.SetTitleLabel(Data.SystemText.Get("System_0049"));
            close.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            close.ResetBackViewAlpha();
            // Pairs with the SetDisp(false) above, so the settings dialog reappears once the
            // review dialog is dismissed.
            close.OnClose = () => parentDialog.SetDisp(true);

            // レビュー記入の設定
            var ratingObj = UnityEngine.Object.Instantiate(_ratingPrefab);
            // A new review-entry instance is created on every press and handed to the close dialog
            // as its content.
            close.SetObj(ratingObj);
        }
        #endregion
    }
}
