/*
 * Screen where the player picks owned cards to destruct for red ether. Opening runs a setup
 * coroutine that prepares the bundle controller and loads the sleeve texture and effects, then
 * reveals the view. Every insert into or removal from the selection area refreshes the projected
 * red ether total and greys the destruct button when nothing is selected. Pushing destruct opens a
 * confirmation dialog hosting DestructCardConfirmView, which hands the selection to CardMake; when
 * that finishes, OnDestructCard empties the selection and refreshes card info and paging. Leaving
 * the scene with cards still selected asks the player first.
 */
namespace Wizard.CardDestruct
{
    using UnityEngine;
    using System.Collections;
    using System.Linq;
    using System.Collections.Generic;
    using Wizard.DeckCardEdit;

    /// <summary>
    /// カードを破棄するUI.
    /// </summary>
    public class CardDestructUI : CardSelectListUIBase
    {
        /// <summary>
        /// Limit on distinct card kinds in the selection area;
        /// CardDestruct_CardBundleController.InsertToSelectionArea enforces it.
        /// </summary>
        public const int DESTRUCT_CARD_KIND_NUM_MAX = 40;

        const int DEPTH_CONFIRM_DIALOG = 100;

        [SerializeField]
        DestructCardConfirmView _prefabDestructCardConfirm;

        [SerializeField]
        private CardMake _cardMake;

        [SerializeField]
        private UIButton _destructButton;

        [SerializeField]
        private UILabel _labelGetRedetherNum;

        [SerializeField]
        private CardDetailUI _cardDetailPrefab;
        /// <summary>
        /// Detail view instantiated once in onFirstStart and later handed to the confirm dialog's
        /// card list.
        /// </summary>
        private CardDetailUI _cardDetail;


        /// <summary>
        /// Typed view of the base m_cardBundle; the cast holds because onFirstStart assigns a
        /// CardDestruct_CardBundleController.
        /// </summary>
        private CardDestruct_CardBundleController _cardBundle
        {
            get
            {
                return (CardDestruct_CardBundleController)m_cardBundle;
            }
            set
            {
                m_cardBundle = value;
            }
        }


        /// <summary>
        /// Called when On first start.
        /// </summary>
        public override void onFirstStart()
        {
            UIManager.ChangeViewSceneParam changeParam = new UIManager.ChangeViewSceneParam();
            changeParam.MyPageMenuIndex = 4;
            changeParam.IsCutCardMotion = true;

            string titleText = Data.SystemText.Get("Card_0167");
            UIManager.GetInstance().CreateTopBar(gameObject, titleText, UIManager.ViewScene.CardAllList);

            // Has to exist before Setup_Coroutine runs, because that coroutine reads and sets up
            // this controller.
            _cardBundle = new CardDestruct_CardBundleController(_parentSelectionObj,
                m_parentPagingObj, m_sleeveOriginal, m_cardInfoOriginal);

            _cardDetail = UnityEngine.Object.Instantiate(_cardDetailPrefab) as CardDetailUI;
            _cardDetail.transform.parent = transform;
            _cardDetail.transform.localPosition = Vector3.zero;
            _cardDetail.transform.localScale = Vector3.one;
            // Starts hidden, and craft buttons are turned off on this screen.
            _cardDetail.gameObject.SetActive(false);
            _cardDetail.Initialize(_cardDetailPrefab.gameObject.layer);
            _cardDetail.IsShowFlavorTextButton = true;
            _cardDetail.IsShowVoiceButton = true;
            _cardDetail.IsShowEvolutionButton = true;
            _cardDetail.IsOwnCardNum = true;
            _cardDetail.IsShowCraftButtons = false;

            //初期状態ではタップした瞬間に拡大表示する.
            _stateCardDrag.IsDraggableMaintenance = true;
            _enableSelectSameKindCardNum = false;

            base.onFirstStart();
        }


        /// <summary>
        /// Called when On open.
        /// </summary>
        protected override void onOpen()
        {
            UIDrawCall.ReleaseInactive();

            base.onOpen();

            // Refreshes the projected total from whatever the selection area holds, before setup
            // finishes.
            UpdateAfterRedetherNum();

            UIManager.GetInstance().UpdateFooterMenuTexture(UIManager.ViewScene.CardDestruct);
            StartCoroutine(Setup_Coroutine());
        }



        /// <summary>
        /// リソースの読み込み等、非同期処理込みのセットアップ・コルーチン.
        /// </summary>
        /// <returns>Nothing. Just wait for all setup requests complete.</returns>
        IEnumerator Setup_Coroutine()
        {
            IsSetup = true;

            // Waits one frame before reading the filter and building the bundle.
            yield return null;

            // The bundle's filter starts from the paging filter's current values, applied to a
            // fresh parameter.
            _cardBundle.FilterParameter = _pagingFilter.GetFilterParameter(new UIBase_CardManager.FilterParameter());

            _cardBundle.Setup();

            // IsReady becomes true only after the bundle's first paging card has been created, so
            // the steps below can rely on loaded cards.
            while (!m_cardBundle.IsReady)
            {
                yield return null;
            }

            //スリーブを用意.
            string sleevePath = DeckData.DEFAULT_SLEEVE_ID.ToString();
            _resourcePathList = new List<string>();
            // Only the default sleeve is loaded. After the group load, the same path with the
            // extra flag is used to fetch the texture.
            _resourcePathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleevePath, Cute.ResourcesManager.AssetLoadPathType.SleeveTexture));

            _resourcePathList.AddRange(GetEffectAssetPathList());

            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_resourcePathList));

            m_sleeveOriginal.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleevePath, Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true), true, false);

            // SetupEffect reports completion through a callback; this loop turns that into a
            // per-frame wait.
            bool isEffectSetupEnd = false;
            SetupEffect(() => { isEffectSetupEnd = true; });
            while (!isEffectSetupEnd)
            {
                yield return null;
            }

            _redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();

            UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.CardDestruct);
            UpdateDestructBtn();
            SetupState();
            SetupSimpleDetail();
            HideDetail();

            // OnFinishFadeIn runs once the view scene reports ready.
            UIManager.GetInstance().OnReadyViewScene(true, () => { OnFinishFadeIn(); });
        }

        #region UI Event Actions
        /// <summary>
        /// OnClick event called from UIButton ... "ballon" button on top right corner.
        /// </summary>
        public void OnBtnPushSelectCardFilter()
        {
            ShowFilterMenu(_selectCardFilter, Data.SystemText.Get("Card_0172"));
        }


        /// <summary>
        /// OnClick event called from UIButton ... "own icon" button on top right corner.
        /// </summary>
        public void OnBtnPushOwnFilter()
        {
            ShowFilterMenu(_pagingFilter, Data.SystemText.Get("Card_0021"));
        }


        /// <summary>
        /// OnClick event called when Destruct button pushed.
        /// </summary>
        public void OnBtnPushDestruct()
        {
            // Closes the detail view before the confirm dialog opens.
            HideDetail();
            ShowDestructCardConfirmView();

            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        }


        /// <summary>
        /// カードを破棄する欄に挿入.
        /// </summary>
        /// <param name="card">挿入するカード.</param>
        public override int InsertToSelectionArea(CardObject card)
        {
            // The projected total and the button are refreshed after every attempt, whatever the
            // base returns.
            int previousCount = base.InsertToSelectionArea(card);
            UpdateAfterRedetherNum();
            UpdateDestructBtn();

            return previousCount;
        }


        /// <summary>
        /// 破棄する欄から排除.
        /// Called when you remove a card from destruct selection area.
        /// </summary>
        /// <param name="card">排除するカード.</param>
        public override int RemoveFromSelectionArea(CardObject card)
        {
            int previousCount = base.RemoveFromSelectionArea(card);
            UpdateAfterRedetherNum();
            UpdateDestructBtn();
            return previousCount;
        }


        protected override void AccordCardInfo()
        {
            base.AccordCardInfo();

            UpdateDestructBtn();
            UpdateAfterRedetherNum();
            _redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();
        }

        void UpdateAfterRedetherNum()
        {
            // Sums red ether per card times selected copies; for example, 2 copies worth 50 and 1
            // worth 200 give 300. The label shows that sum added to the current balance and is
            // hidden when the sum is 0.
            Dictionary<int, int> idNum = m_cardBundle.SelectionAreaList.DictCardIdNum;
            int totalGet = 0;
            foreach (var pair in idNum)
            {
                int cardId = pair.Key;
                int destructedCardNum = pair.Value;
                totalGet += CardMaster.GetInstance().GetCardParameterFromId(cardId).GetRedEther * destructedCardNum;
            }

            if (totalGet > 0)
            {
                _labelGetRedetherNum.gameObject.SetActive(true);
                _labelGetRedetherNum.text = (totalGet + PlayerStaticData.UserRedEtherCount).ToString();
            }
            else
            {
                _labelGetRedetherNum.gameObject.SetActive(false);
            }
        }


        void UpdateDestructBtn()
        {
            // Greyed whenever the selection holds no cards.
            UIManager.SetObjectToGrey(_destructButton.gameObject, m_cardBundle.SelectionAreaList.CountSum <= 0);
        }


        /// <summary>
        /// Shows a confirmation dialog instead of leaving the scene while cards are selected.
        /// </summary>
        /// <param name="backupExec">Action run when the leave is confirmed.</param>
        public override bool IsGetOutOfScene(System.Action backupExec)
        {
            // With cards selected, the leave is blocked and a dialog asks first; the caller's
            // action runs only from that dialog's first button.
            if (m_cardBundle.SelectionAreaList.CountSum > 0)
            {
                AskForDestruct(backupExec);
                return false;
            }
            else
            {
                return base.IsGetOutOfScene(backupExec);
            }
        }
        void AskForDestruct(System.Action onCloseDialog)
        {
            SystemText systemText = SystemText.Instance;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            dialog.SetTitleLabel(systemText.Get("Dia_DestructMode_001_Title"));
            dialog.SetText(systemText.Get("Dia_DestructMode_001_Body"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Dia_DestructMode_001_Button1"), systemText.Get("Dia_DestructMode_001_Button2"));

            // Button1 runs the leave action; button2 only closes the dialog and stays on the
            // screen.
            dialog.onPushButton1 = onCloseDialog;
            dialog.onPushButton2 = dialog.Close;
        }

        void ShowDestructCardConfirmView()
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            // The dialog and its backdrop are both placed on the Detail layer.
            dialog.gameObject.layer = LayerMask.NameToLayer("Detail");
            dialog.SetBackViewLayer(LayerMask.NameToLayer("Detail"));
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(SystemText.Instance.Get("Dia_DestructMode_002_Title"));
            dialog.SetPanelDepth(DEPTH_CONFIRM_DIALOG);
            dialog.OpenSe = Se.TYPE.NONE;

            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetButtonText(SystemText.Instance.Get("Dia_DestructMode_002_Button"));

            var ui = Instantiate(_prefabDestructCardConfirm);
            dialog.SetObj(ui.gameObject);

            // IsLoading stays true until the confirm view's card list finishes initialising and
            // runs the callback below.
            IsLoading = true;

            // Passes the selection's id→count map; OnDestructCard runs once CardMake reports the
            // sale.
            ui.Init(_cardMake, m_cardBundle.SelectionAreaList.DictCardIdNum, _cardDetail, dialog,
                () =>
                {
                    IsLoading = false;
                }
                , OnDestructCard);
        }

        /// <summary>
        /// After a destruct, shows a completion dialog and updates the balance label. It then
        /// empties the selection and re-syncs card info before the scroll is reset and paging cards
        /// are fetched again.
        /// </summary>
        void OnDestructCard()
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            SystemText st = SystemText.Instance;
            dialog.SetTitleLabel(st.Get("Dia_DestructMode_003_Title"));
            dialog.SetText(st.Get("Dia_DestructMode_003_Body"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            _redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();

            SelectionAreaList.DestroyAll();

            // Also refreshes the button and projected total, which the now-empty selection greys
            // out and hides.
            AccordCardInfo();

            _stateEdit.ResetScroll();
            FetchPagingCard();
        }
        #endregion
    }
}
