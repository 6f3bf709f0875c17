/*
 * onOpen rebuilds the editor in order: SetupDeck fills _deckCards and settles the class, SetupPool
 * lists the addable cards, and UpdateDeckView draws the deck. _deckCards holds the deck, one entry
 * per copy; pool and deck rows are GameObjects rebuilt from it. Every add or remove marks the deck
 * changed and redraws the rows. Saving and confirmed leaving clear the static start options, and
 * server calls run as coroutines that act in their callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
    /// <summary>
    /// The deck editor (UIManager.ViewScene.DeckCardEdit). Callers set the statics first: the deck
    /// slot (CurrentDeckId; 0 for a new deck, which takes the first empty slot when saved), its
    /// name and class, and optionally a deck to start from (CopySrcDeckData, from a copy or a deck
    /// code) or IsCreateAuto to fill the deck automatically. The player's cards of the class and
    /// neutral cards are listed as Pool_(card id); a tap adds a copy (at most SAME_CARD_MAX of a
    /// card, DECK_CARD_NUM cards). The deck's cards are listed as Deck_(card id); a tap removes a
    /// copy. SaveButton stores the deck, DeckCodeButton shows its deck code.
    /// </summary>
    public class DeckCardEditUI : UIBase
    {
        public const int DECK_CARD_NUM = 40;

        public const int SAME_CARD_MAX = 3;

        /// <summary>
        /// OnClickSave replaces 0 with the slot the server reports, and later saves reuse that
        /// slot.
        /// </summary>
        public static int CurrentDeckId;

        public static string CurrentDeckName;

        /// <summary>
        /// SetupDeck overwrites it when a copy source or a stored deck with cards is present.
        /// </summary>
        public static CardBasePrm.ClanType CurrentClassType;

        /// <summary>A deck whose cards the new deck starts with.</summary>
        public static DeckData CopySrcDeckData;

        /// <summary>Whether the copied deck's sleeve and leader skin are taken too.</summary>
        public static bool IsCopySkinAndSleeve;

        /// <summary>Fill the deck automatically when the editor opens.</summary>
        public static bool IsCreateAuto;

        /// <summary>The starting cards came from a deck code.</summary>
        public static bool IsCreatedByBuilder;

        [SerializeField]
        private GameObject _poolRoot;

        [SerializeField]
        private GameObject _deckRoot;

        [SerializeField]
        private UILabel _deckNameLabel;

        [SerializeField]
        private UILabel _cardNumLabel;

        [SerializeField]
        private UIButton SaveButton;

        [SerializeField]
        private UIButton DeckCodeButton;

        /// <summary>
        /// One entry per copy, so three copies of a card appear three times; Count is the deck size
        /// measured against DECK_CARD_NUM.
        /// </summary>
        private readonly List<int> _deckCards = new List<int>();

        /// <summary>
        /// Pool rows from the last SetupPool, destroyed when it runs again.
        /// </summary>
        private readonly List<GameObject> _poolObjs = new List<GameObject>();

        /// <summary>
        /// One row per distinct card id, rebuilt on every UpdateDeckView.
        /// </summary>
        private readonly Dictionary<int, GameObject> _deckRows = new Dictionary<int, GameObject>();

        private int _sleeveId = DeckData.DEFAULT_SLEEVE_ID;

        private int _skinId;

        /// <summary>
        /// Set by any edit since opening or since the last save; IsGetOutOfScene asks before
        /// leaving while it is set.
        /// </summary>
        private bool _isChanged;

        public override void onFirstStart()
        {
            IsShowFooterMenu = false;
            UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
            changeViewSceneParam.MyPageMenuIndex = 4;
            // The top bar's back target is the deck list.
            UIManager.GetInstance().CreateTopBar(base.gameObject, Data.SystemText.Get("Card_0001"), UIManager.ViewScene.DeckList, false, changeViewSceneParam);
            // Button handlers are bound here, on first start, rather than on every open.
            EventDelegate.Set(SaveButton.onClick, OnClickSave);
            EventDelegate.Set(DeckCodeButton.onClick, OnClickDeckCode);
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();
            // SetupDeck must run first because it can change CurrentClassType, which SetupPool
            // filters by.
            SetupDeck();
            SetupPool();
            UpdateDeckView();
            UIManager.GetInstance().OnReadyViewScene(true);
        }

        /// <summary>Takes the starting cards from the copy source, the stored deck or the auto builder.</summary>
        private void SetupDeck()
        {
            DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
            // Cleared so a reopened editor does not keep the cards of the previous visit.
            _deckCards.Clear();
            if (CopySrcDeckData != null)
            {
                // A copied deck (or one a deck code built) brings its class.
                CurrentClassType = (CardBasePrm.ClanType)CopySrcDeckData.GetDeckClassID();
            }
            // The default skin is read after the class may have come from the copy source, so it
            // matches the copied class. Copying skins or loading a stored deck replaces it below.
            _skinId = dataMgrIns.GetCharaPrmByClassId((int)CurrentClassType, true).skin_id;
            if (CopySrcDeckData != null)
            {
                // A copy source wins over a stored deck even when CurrentDeckId names one. It
                // counts as a change because its cards are not yet saved.
                _deckCards.AddRange(CopySrcDeckData.GetCardIdList());
                if (IsCopySkinAndSleeve)
                {
                    _sleeveId = CopySrcDeckData.GetDeckSleeveID();
                    _skinId = CopySrcDeckData.GetSkinId(true);
                }
                _isChanged = true;
            }
            else if (CurrentDeckId > 0 && dataMgrIns.HasCustomDeckById(CurrentDeckId))
            {
                DeckData customDeck_UsingDeckId = dataMgrIns.GetCustomDeck_UsingDeckId(CurrentDeckId, false);
                // A stored deck with no cards leaves the editor empty, with the class, skin and
                // sleeve set before; a name the caller supplied is kept.
                if (!customDeck_UsingDeckId.IsNoCard())
                {
                    CurrentClassType = (CardBasePrm.ClanType)customDeck_UsingDeckId.GetDeckClassID();
                    _deckCards.AddRange(customDeck_UsingDeckId.GetCardIdList());
                    _sleeveId = customDeck_UsingDeckId.GetDeckSleeveID();
                    _skinId = customDeck_UsingDeckId.GetSkinId(true);
                    if (string.IsNullOrEmpty(CurrentDeckName))
                    {
                        CurrentDeckName = customDeck_UsingDeckId.GetDeckName();
                    }
                }
            }
            if (IsCreateAuto)
            {
                // The builder gets a copy of the cards chosen so far, and its result replaces them
                // entirely.
                List<int> collection = AutoDeckCreator.Create(CurrentClassType, new List<int>(_deckCards));
                _deckCards.Clear();
                _deckCards.AddRange(collection);
                _isChanged = true;
            }
            if (string.IsNullOrEmpty(CurrentDeckName))
            {
                // Falls back to the class's name as the deck name.
                CurrentDeckName = dataMgrIns.GetClanNameByKey((int)CurrentClassType);
            }
            _deckNameLabel.text = CurrentDeckName;
        }

        /// <summary>Lists the player's cards that can go in a deck of the class.</summary>
        private void SetupPool()
        {
            // Old rows are destroyed first so a reopened editor does not list cards twice.
            for (int i = 0; i < _poolObjs.Count; i++)
            {
                Object.Destroy(_poolObjs[i]);
            }
            _poolObjs.Clear();
            UIBase_CardManager.FilterParameter filterParameter = new UIBase_CardManager.FilterParameter();
            filterParameter.Own = 1;
            // The pool filter sets Own to 1 and admits the deck's class together with
            // CLAN_TYPE_NONE.
            filterParameter.Clans.Add(CurrentClassType);
            filterParameter.Clans.Add(CardBasePrm.ClanType.CLAN_TYPE_NONE);
            foreach (int item in UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(filterParameter))
            {
                int cardId = item;
                GameObject gameObject = new GameObject("Pool_" + cardId);
                gameObject.transform.parent = _poolRoot.transform;
                gameObject.transform.localScale = Vector3.one;
                // The label shows the name and the owned count, for example "name ×2".
                gameObject.AddComponent<UILabel>().text = CardName(cardId) + " ×" + GameMgr.GetIns().GetDataMgrIns().GetPossessionCardNum(cardId);
                gameObject.AddComponent<CharIdx>().SetCardId(cardId);
                EventDelegate.Set(gameObject.AddComponent<UIButton>().onClick, delegate
                {
                    AddCard(cardId);
                });
                _poolObjs.Add(gameObject);
            }
        }

        private static string CardName(int cardId)
        {
            CardMaster.CardParameter cardParameterFromId = CardMaster.GetInstance().GetCardParameterFromId(cardId);
            // Card ids unknown to CardMaster are shown as their digits.
            return (cardParameterFromId != null) ? cardParameterFromId.CardName : cardId.ToString();
        }

        private void AddCard(int cardId)
        {
            int num = _deckCards.Count(id => id == cardId);
            // Three limits: the deck already holds 40 cards, the card already has 3 copies, or
            // every owned copy is already in the deck. Example: with 2 copies of a card owned and
            // 2 in the deck, the tap plays the cancel sound and adds nothing, even though
            // SAME_CARD_MAX is 3.
            if (_deckCards.Count >= DECK_CARD_NUM || num >= SAME_CARD_MAX || num >= GameMgr.GetIns().GetDataMgrIns().GetPossessionCardNum(cardId))
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
                return;
            }
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _deckCards.Add(cardId);
            _isChanged = true;
            UpdateDeckView();
        }

        private void RemoveCard(int cardId)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
            // List.Remove drops only the first matching entry, so each tap removes one copy.
            _deckCards.Remove(cardId);
            _isChanged = true;
            UpdateDeckView();
        }

        /// <summary>One row per kind of card in the deck, in deck order.</summary>
        private void UpdateDeckView()
        {
            foreach (GameObject value in _deckRows.Values)
            {
                Object.Destroy(value);
            }
            _deckRows.Clear();
            // Distinct keeps the sorted order and yields one row per id. Example: 100, 100, 200
            // give rows "×2" and "×1".
            List<int> list = UIManager.GetInstance().getUIBase_CardManager().SortIDList(_deckCards);
            foreach (int item in list.Distinct())
            {
                int cardId = item;
                GameObject gameObject = new GameObject("Deck_" + cardId);
                gameObject.transform.parent = _deckRoot.transform;
                gameObject.transform.localScale = Vector3.one;
                gameObject.AddComponent<UILabel>().text = CardName(cardId) + " ×" + _deckCards.Count(id => id == cardId);
                EventDelegate.Set(gameObject.AddComponent<UIButton>().onClick, delegate
                {
                    RemoveCard(cardId);
                });
                _deckRows.Add(cardId, gameObject);
            }
            // Shows, for example, "38/40"; the save and code buttons are off only when the deck is
            // empty.
            _cardNumLabel.text = _deckCards.Count + "/" + DECK_CARD_NUM;
            SaveButton.isEnabled = _deckCards.Count > 0;
            DeckCodeButton.isEnabled = _deckCards.Count > 0;
        }

        /// <summary>Stores the deck; a new deck first asks the server for an empty slot.</summary>
        private void OnClickSave()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // A deck with a slot is saved directly; otherwise the server is first asked for an
            // empty slot, read from Data.EmptyDeckInfo in the callback.
            if (CurrentDeckId > 0)
            {
                SaveDeck();
                return;
            }
            EmptyDeckInfoTask emptyDeckInfoTask = new EmptyDeckInfoTask();
            emptyDeckInfoTask.SetParameter();
            StartCoroutine(Toolbox.NetworkManager.Connect(emptyDeckInfoTask, delegate
            {
                // With no free slot only a message appears; CurrentDeckId stays 0, so the next
                // save asks again.
                if (!Data.EmptyDeckInfo.CanDeckCreate)
                {
                    UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Card_0155"));
                    return;
                }
                // The slot id is kept in the static field, so later saves in this session
                // overwrite this slot instead of taking a new one.
                CurrentDeckId = Data.EmptyDeckInfo.EmptyDeckID;
                SaveDeck();
            }));
        }

        private void SaveDeck()
        {
            List<int> list = UIManager.GetInstance().getUIBase_CardManager().SortIDList(_deckCards);
            DeckUpdateTask deckUpdateTask = new DeckUpdateTask();
            deckUpdateTask.SetParameter(CurrentDeckId, (int)CurrentClassType, _skinId, _sleeveId, CurrentDeckName, false, list.ToArray());
            StartCoroutine(Toolbox.NetworkManager.Connect(deckUpdateTask, delegate
            {
                // On success the flags and statics are cleared, so the next open loads the stored
                // deck by its id instead of copying or auto-building again.
                _isChanged = false;
                CopySrcDeckData = null;
                IsCreateAuto = false;
                IsCreatedByBuilder = false;
                Debug.Log("[DeckSave] deck " + CurrentDeckId + " " + CurrentDeckName + " (" + list.Count + "): " + string.Join(",", list.Select(i => i.ToString()).ToArray()));
                UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Card_0154"));
            }));
        }

        /// <summary>Asks the server for the deck code of the cards in the editor and shows it.</summary>
        private void OnClickDeckCode()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            UIManager.GetInstance().createInSceneCenterLoading();
            GenerateDeckCodeTask generateDeckCodeTask = new GenerateDeckCodeTask();
            // The code is made from the editor's cards as they are, not from the sorted list,
            // using the default submit type.
            generateDeckCodeTask.SetParameter((int)CurrentClassType, default(GenerateDeckCodeTask.SubmitDeckType), _deckCards.ToArray());
            StartCoroutine(Toolbox.NetworkManager.Connect(generateDeckCodeTask, delegate
            {
                // The loading indicator is closed in the success callback; failures go to
                // BaseTask's handlers.
                UIManager.GetInstance().closeInSceneCenterLoading();
                string deckCode = Data.GenerateDeckCode.deck_code;
                Debug.Log("[DeckCode] " + deckCode);
                DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
                dialogBase.SetSize(DialogBase.Size.S);
                dialogBase.SetTitleLabel(Data.SystemText.Get("Card_0120"));
                dialogBase.SetText(Data.SystemText.Get("Card_0128", deckCode));
                dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
                dialogBase.SetButtonText(Data.SystemText.Get("Card_0133"), Data.SystemText.Get("Common_0008"));
                dialogBase.onPushButton1 = delegate
                {
                    // The first button copies the code to the clipboard; the second only closes
                    // the dialog.
                    NativePluginWrapper.SetStringToClipboard(deckCode);
                };
            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode));
        }

        /// <summary>Leaving with unsaved changes asks first; the changes are dropped on leaving.</summary>
        public override bool IsGetOutOfScene(System.Action backupExec)
        {
            // With nothing changed the scene is left at once.
            if (!_isChanged)
            {
                return true;
            }
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
            dialogBase.SetSize(DialogBase.Size.S);
            dialogBase.SetTitleLabel(Data.SystemText.Get("Common_0021"));
            dialogBase.SetText(Data.SystemText.Get("Card_0156"));
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialogBase.onPushButton1 = delegate
            {
                // Confirming drops the changes and clears the statics, then runs backupExec to
                // carry on leaving; returning false halts the current attempt until then.
                _isChanged = false;
                CopySrcDeckData = null;
                IsCreateAuto = false;
                IsCreatedByBuilder = false;
                backupExec();
            };
            return false;
        }
    }
}
