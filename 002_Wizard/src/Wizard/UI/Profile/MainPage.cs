/*
 * Sets up and runs the profile's main page. Create runs first: it fills the fixed labels with
 * system text, hooks up the button clicks, and registers start and finish callbacks that set the
 * panel depth and fade through the owning ProfileUI. It also clones three ImageSelection prefabs
 * and hides them. Init then loads the rank list texture while the owner is locked, fills the
 * emblem, degree and country lists from master data, and shows the player's stored values, with
 * master points or battle points depending on whether the master menu is open. Each change button
 * opens a dialog on one of the lists, and confirming a new choice sends a network task whose
 * success or error handler clears a per-kind flag and reselects the stored value. Final resets all
 * three lists and yields until none is still resetting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.UI.Dialog.ImageSelection;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// Derives from Page, whose SetCallback receives the start and finish delegates that Create
    /// builds.
    /// </summary>
    public class MainPage : Page
    {
        // ===============================
#region const
        private const string RANK_LIST_TEX_NAME = "list_rank";
#endregion

        // ===============================
#region field

        // Common
        [SerializeField]
        private UIPanel         _panel;
        /// <summary>
        /// Faded in or out by ProfileUI.StartTweenAlpha from the page's start and finish callbacks,
        /// with animation controlled by their isAnimate argument.
        /// </summary>
        [SerializeField]
        private TweenAlpha      _tweenAlpha;
        [SerializeField]
        private UITexture       _tex_emblem;
        [SerializeField]
        private UITexture       _tex_country;
        [SerializeField]
        private UISprite        _officialUserIconSprite;
        [SerializeField]
        private UILabel         _label_headline_userName;
        [SerializeField]
        private UILabel         _label_userName;
        [SerializeField]
        private UILabel         _label_headline_degree;
        [SerializeField]
        private UITexture       _tex_degree;
        [SerializeField]
        private UILabel         _label_headline_winNum;
        [SerializeField]
        private UILabel         _label_winNum;
        /// <summary>
        /// Each _obj_*Btn below gets its click handler assigned in Create, and each paired _label_*
        /// gets its text there as well.
        /// </summary>
        [SerializeField]
        private GameObject      _obj_rankingBtn;
        [SerializeField]
        private UILabel         _label_rankingBtn;

        [SerializeField]
        private UILabel         _label_headline_userId;
        [SerializeField]
        private UILabel         _label_userId;
        [SerializeField]
        private GameObject      _obj_userIdCopyBtn;
        [SerializeField]
        private UILabel         _label_userIdCopyBtn;

        [SerializeField]
        private GameObject      _obj_userNameChangeBtn;
        [SerializeField]
        private UILabel         _label_userNameChangeBtn;
        [SerializeField]
        private GameObject      _obj_degreeChangeBtn;
        [SerializeField]
        private UILabel         _label_degreeChangeBtn;
        [SerializeField]
        private GameObject      _obj_emblemChangeBtn;
        [SerializeField]
        private UILabel         _label_emblemChangeBtn;
        [SerializeField]
        private GameObject      _obj_countryChangeBtn;
        [SerializeField]
        private UILabel         _label_countryChangeBtn;

        // Common Battle Point
        [SerializeField]
        private UITexture       _tex_rankIcon;
        [SerializeField]
        private GameObject      _obj_rankListBtn;
        [SerializeField]
        private UILabel         _label_rankListBtn;

        // Battle Point
        [SerializeField]
        private GameObject      _obj_battlePointRoot;
        [SerializeField]
        private UILabel         _label_headline_BP;
        [SerializeField]
        private UILabel         _label_BP;
        [SerializeField]
        private UILabel         _label_headline_nextBP;
        [SerializeField]
        private UILabel         _label_nextBP;
        /// <summary>
        /// Its fillAmount is set in Init from the share of battle points already earned within the
        /// current rank.
        /// </summary>
        [SerializeField]
        private UISprite     _sprite_BPGauge;

        // MasterMenu not open
        [SerializeField]
        private GameObject      _obj_masterMenuBtn_notOpened;
        [SerializeField]
        private UILabel         _label_masterMenuBtn_notOpened;

        // Master Points
        [SerializeField]
        private GameObject      _obj_masterPointRoot;
        [SerializeField]
        private UILabel         _label_headline_MP;
        [SerializeField]
        private UILabel         _label_MP;
    
        // MasterMenu opened
        [SerializeField]
        private GameObject      _obj_masterMenuBtn;
        [SerializeField]
        private UILabel         _label_masterMenuBtn;
    
        // rankList texture
        [SerializeField]
        private UITexture       _texRankList;

        // ImageSelection
        [SerializeField]
        private ImageSelection  _partsEmblemSelection;
        [SerializeField]
        private ImageSelection  _partsDegreeSelection;
        [SerializeField]
        private ImageSelection  _partsCountrySelection;

        // MasterMenu
        [SerializeField]
        private MasterMenu      _masterMenu;
#endregion

        // ===============================
#region private field
        private ProfileUI       _mainScript;

        // Selection dialog
        private ImageSelection  _emblemSelection;
        private ImageSelection  _degreeSelection;
        private ImageSelection  _countrySelection;
        /// <summary>
        /// Keeps the name submitted from the input dialog, because OnSuccess_ChangeName only
        /// receives a result code and must still store and show that name.
        /// </summary>
        private string          _tmpUserName;

        // Lock processing while changing image.
        private bool            _isChangingEmblem;
        private bool            _isChangingDegree;
        private bool            _isChangingCountry;
#endregion
        
    
        // =========================================================================
#region public method
        public MainPage()
        {
        }

        /// <summary>
        /// Must be called once before Init, with every serialized reference assigned. It only
        /// prepares texts, handlers and list objects and reads no player data.
        /// </summary>
        public void Create(ProfileUI mainScript)
        {
            _mainScript = mainScript;

            // Function button
            var zSystemTextMgr  = Data.SystemText;
            _label_headline_userName.text  = zSystemTextMgr.Get("Profile_0002");
            _label_headline_degree.text    = zSystemTextMgr.Get("Profile_0003");
            _label_headline_winNum.text    = zSystemTextMgr.Get("Profile_0027");
            _label_rankingBtn.text         = zSystemTextMgr.Get("OtherTop_0002");
            _label_headline_userId.text    = zSystemTextMgr.Get("Profile_0008");
            _label_userIdCopyBtn.text      = zSystemTextMgr.Get("Profile_0009");
            _label_userNameChangeBtn.text  = zSystemTextMgr.Get("Profile_0007");
            _label_degreeChangeBtn.text    = zSystemTextMgr.Get("Profile_0006");
            _label_emblemChangeBtn.text    = zSystemTextMgr.Get("Profile_0004");
            _label_countryChangeBtn.text   = zSystemTextMgr.Get("Profile_0005");

            // Set common BP
            _label_rankListBtn.text        = zSystemTextMgr.Get("Profile_0012");

            // Set MasterMenu button
            _label_masterMenuBtn_notOpened.text = zSystemTextMgr.Get("Profile_0018");

            // Set BP Info
            _label_headline_BP.text        = zSystemTextMgr.Get("Profile_0010");
            _label_headline_nextBP.text    = zSystemTextMgr.Get("Profile_0011");

            // Set MP Info
            _label_headline_MP.text        = zSystemTextMgr.Get("Profile_0020");
            _label_masterMenuBtn.text      = zSystemTextMgr.Get("Profile_0018");
        
            // Set callback
            UIEventListener.Get(_obj_rankingBtn         ).onClick = OnClickRankingBtn;
            UIEventListener.Get(_obj_userIdCopyBtn      ).onClick = OnClickCopyUserIdBtn;
            UIEventListener.Get(_obj_userNameChangeBtn  ).onClick = OnClickChangeUserNameBtn;
            UIEventListener.Get(_obj_degreeChangeBtn    ).onClick = OnClickChangeDegreeBtn;
            UIEventListener.Get(_obj_emblemChangeBtn    ).onClick = OnClickChangeEmblemBtn;
            UIEventListener.Get(_obj_countryChangeBtn   ).onClick = OnClickChangeCountryBtn;
            UIEventListener.Get(_obj_rankListBtn        ).onClick = OnClickRankListBtn;
            UIEventListener.Get(_obj_masterMenuBtn      ).onClick = OnClickMasterMenuBtn;
        
            gameObject.SetActive(true);

        
            // The class id arguments of DelegatePage are not used by either callback; only
            // isAnimate is forwarded to the tween.
            DelegatePage onStart ;
            DelegatePage onFinish;
            onStart = (isAnimate, beforeClassId, afterClassId) =>
            {
                // To get Degree/Emblem list texture
                _mainScript._classWinNumList.ActivateAll();

                // Moving the panel to the owner's active depth brings this page forward while it
                // is shown, and the finish callback moves it back to the inactive depth.
                _panel.depth = _mainScript._activePanelDepth;
                _mainScript.StartTweenAlpha(_tweenAlpha, true, isAnimate);
            };
            onFinish = (isAnimate, beforeClassId, afterClassId) =>
            {
                _panel.depth = _mainScript._inactivePanelDepth;
                _mainScript.StartTweenAlpha(_tweenAlpha, false, isAnimate);
            };
            // No third callback is registered with the page.
            SetCallback(onStart, onFinish, null);

            // The lists are created empty and inactive here; Init fills them, and the dialogs show
            // them.
            CreateEmblemSelection();
            CreateDegreeSelection();
            CreateCountrySelection();
        
            _masterMenu.Create(_mainScript);
        }
        /// <summary>
        /// Call after Create. It loads the rank list texture asynchronously, fills all three
        /// selection lists, and copies the current player data into the labels, textures and gauge.
        /// </summary>
        public void Init()
        {
            var zResourcesMgr = Toolbox.ResourcesManager;
            // The false form of the path names the asset group to load, and the completion
            // callback then loads the object with the true form of the same name.
            string zAssetPath = zResourcesMgr.GetAssetTypePath(RANK_LIST_TEX_NAME
                                                               , ResourcesManager.AssetLoadPathType.UiOtherTexture
                                                               , false);

            // The owner stays locked from here until the completion callback calls Unlock, which
            // happens only after the texture has been assigned.
            _mainScript.Lock();
            _mainScript.AddToLoadList(zAssetPath);
        
            // To ranking texture
            zResourcesMgr.StartCoroutine_LoadAssetGroupAsync(zAssetPath, () =>
                                                                         {
                                                                             _texRankList.mainTexture = zResourcesMgr.LoadObject(
                                                                                 zResourcesMgr.GetAssetTypePath(RANK_LIST_TEX_NAME
                                                                                                                , ResourcesManager.AssetLoadPathType.UiOtherTexture
                                                                                                                , true), 
                                                                                 true, false) as Texture;
                                                                             _mainScript.Unlock();
                                                                         }, true);
                                                                       
            // Runs at once, without waiting for the load, so the texture object is hidden before
            // the callback can fill it.
            _texRankList.gameObject.SetActive(false);

            InitEmblemSelection();
            InitDegreeSelection();
            InitCountrySelection();

            _masterMenu.Init();

            SetUserEmblem();
            SetUserDegree();
            SetUserCountry();
            SetUserRankIcon();
            // The official-user icon is shown only when PlayerStaticData marks the player as
            // official.
            _officialUserIconSprite.gameObject.SetActive(PlayerStaticData.IsOfficialUser);
            SetUserName();

            _label_winNum.text = PlayerStaticData.UserRankWinCount.ToString();
            // {0:#,0} groups digits with commas and Replace turns them into spaces, for example
            // 123456789 becomes "123,456,789" and then "123 456 789", before GetUserIDHidden is
            // applied.
            _label_userId.text = VideoHostingUtil.GetUserIDHidden(
                string.Format("{0:#,0}", PlayerStaticData.UserViewerID).Replace(",", " "));
        
            // Exactly one of the battle point and master point roots is active, chosen by the
            // owner's IsOpenMasterMenu.
            bool isOpenMasterMenu = _mainScript.IsOpenMasterMenu();
            _obj_battlePointRoot.SetActive(!isOpenMasterMenu);
            _obj_masterPointRoot.SetActive(isOpenMasterMenu);
            if (isOpenMasterMenu)
            {
                _label_MP.text = PlayerStaticData.UserMasterPoint.ToString();
            }
            else
            {
                // The gauge is BPexp / (BPexp + nextBPexp). For example, 300 points earned in this
                // rank with 700 still needed gives 300 / 1000 = 0.3.
                int BPexp     = PlayerStaticData.UserBattlePointEachRank;
                int nextBPexp = PlayerStaticData.UserNextRankExp;
                _label_BP.text     = PlayerStaticData.UserBattlePoint.ToString();
                // At max rank the label shows "-" instead of the remaining amount. The gauge still
                // uses nextBPexp either way.
                _label_nextBP.text = PlayerStaticData.IsMaxRank() ? "-" : nextBPexp.ToString();
        
                // BP gauge
                _sprite_BPGauge.fillAmount = (float)BPexp / (float)(BPexp + nextBPexp);
            }
        }
        /// <summary>
        /// Coroutine for leaving the page: it starts all three resets and then yields one frame at
        /// a time until none of the lists reports IsDuringReset.
        /// </summary>
        public IEnumerator Final()
        {
            ResetImageSelection();

            while (IsDuringResetImageSelection())
            {
                yield return null;
            }
        }

        private void ResetImageSelection()
        {
            var zUiMgr = UIManager.GetInstance();
            // The resets run on UIManager rather than on this component, so they do not depend on
            // this page's GameObject staying active.
            zUiMgr.StartCoroutine(_emblemSelection.Reset());
            zUiMgr.StartCoroutine(_degreeSelection.Reset());
            zUiMgr.StartCoroutine(_countrySelection.Reset());
        }
        private bool IsDuringResetImageSelection()
        {
            // Stays true while any single list is still resetting.
            return _emblemSelection.IsDuringReset || _degreeSelection.IsDuringReset || _countrySelection.IsDuringReset;
        }
#endregion

        // =========================================================================
#region private method
        private void CreateEmblemSelection()
        {
            // AddChild instantiates the prefab as a child of this page's GameObject, and the
            // ImageSelection component is then taken from the new instance.
            var zObjSelection = NGUITools.AddChild(gameObject, _partsEmblemSelection.gameObject);
            _emblemSelection  = zObjSelection.GetComponent<ImageSelection>();
            _emblemSelection.Create(0);
            _emblemSelection.gameObject.SetActive(false);
        }
        /// <summary>
        /// Adds only emblems the player has acquired, each keyed by its id as a decimal string. It
        /// then selects the stored emblem and loads the page that contains it.
        /// </summary>
        private void InitEmblemSelection()
        {
            var zResourcesMgr = Toolbox.ResourcesManager;
            var zEmblemList   = Data.Master.EmblemMgr.GetList();

            for (int i = 0; i < zEmblemList.Count; ++i)
            {
                // Declared inside the loop, so each lambda below captures its own entry and id
                // rather than the last one.
                var zEmblemData = zEmblemList[i];
                if (!zEmblemData.IsAcquired)
                {
                    continue;
                }

                int zId = zEmblemData._id;
                // The key is the decimal id, for example 12 becomes "12". The same form is built
                // for SelectItemWithKey and parsed back with int.Parse on confirm.
                string zItemKey      = "" + zId;
                ResourcesManager.AssetLoadPathType zPathType
                    = ResourcesManager.AssetLoadPathType.Emblem_M;
                
                // The IsNew check is passed as a lambda so the list reads the current flag when
                // needed, and the last callback clears that flag in the master data.
                _emblemSelection.AddItem(zItemKey, null, true, 
                                         () =>
                                         {
                                             return zEmblemData.IsNew;
                                         },
                                         zResourcesMgr.GetAssetTypePath(zItemKey, zPathType, false),
                                         zResourcesMgr.GetAssetTypePath(zItemKey, zPathType, true),
                                         false, zEmblemData._name, null,
                                         () =>
                                         {
                                             Data.Master.EmblemMgr.UnsetNew(zId);
                                         });
            }

            // Only the page holding the current selection is loaded here, not every page.
            int zDisplayPage = _emblemSelection.SelectItemWithKey("" + PlayerStaticData.UserEmblemID);
            _emblemSelection.SetDisplayPage(zDisplayPage);
            _emblemSelection.LoadDisplayPage();
        }

        private void CreateDegreeSelection()
        {
            var zObjSelection = NGUITools.AddChild(gameObject, _partsDegreeSelection.gameObject);
            _degreeSelection  = zObjSelection.GetComponent<ImageSelection>();
            _degreeSelection.Create(0);
            _degreeSelection.gameObject.SetActive(false);
        }
        /// <summary>
        /// Unlike emblems, degrees that are not special are listed even when not acquired. A
        /// special degree appears only once acquired.
        /// </summary>
        private void InitDegreeSelection()
        {
            var zResourcesMgr = Toolbox.ResourcesManager;
            var zDegreeList   = Data.Master.DegreeMgr.GetList();

            for (int i = 0; i < zDegreeList.Count; ++i)
            {
                var zDegreeData = zDegreeList[i];
                bool isAcquired = zDegreeData.IsAcquired;
                if (zDegreeData._isSpecial && !isAcquired)
                {
                    continue;
                }

                int    zId      = zDegreeData._id;
                string zItemKey = "" + zId;
                ResourcesManager.AssetLoadPathType zPathType
                    = ResourcesManager.AssetLoadPathType.Degree_S;

                // Unacquired entries get no image paths, the !isAcquired flag, an empty name, and
                // one text line from Profile_0030. Acquired entries get both image paths and no
                // text.
                _degreeSelection.AddItem(zItemKey, null, isAcquired,
                                         () =>
                                         {
                                             return zDegreeData.IsNew;
                                         },
                                         isAcquired ? zResourcesMgr.GetAssetTypePath(zItemKey, zPathType, false) : null,
                                         isAcquired ? zResourcesMgr.GetAssetTypePath(zItemKey, zPathType, true ) : null,
                                         !isAcquired, 
                                         "",
                                         isAcquired ? null : new string[]{Data.SystemText.Get("Profile_0030")},
                                         () =>
                                         {
                                             Data.Master.DegreeMgr.UnsetNew(zId);
                                         });
            }

            int zDisplayPage = _degreeSelection.SelectItemWithKey("" + PlayerStaticData.UserDegreeID);
            _degreeSelection.SetDisplayPage(zDisplayPage);
            _degreeSelection.LoadDisplayPage();
        }
    
        private void CreateCountrySelection()
        {
            var zObjSelection = NGUITools.AddChild(gameObject, _partsCountrySelection.gameObject);
            _countrySelection  = zObjSelection.GetComponent<ImageSelection>();
            _countrySelection.Create(0);
            _countrySelection.gameObject.SetActive(false);
        }
        /// <summary>
        /// Lists every country from master data after a leading entry whose key is the empty string
        /// and which has no images. Choosing that entry sends an empty code.
        /// </summary>
        private void InitCountrySelection()
        {
            var zResourcesMgr = Toolbox.ResourcesManager;
            var zCountryList  = Data.Master.CountryList;

            // Set default item at the top.
            string zCategoryName = (0 < zCountryList.Count) ? zCountryList[0]._categoryText : null;
            // The leading entry borrows the first country's category text, or null when the
            // country list is empty. It is added even when the list is empty.
            _countrySelection.AddItem("", zCategoryName, true, null,
                                      null, null, true, "",
                                      new string[]{Data.SystemText.Get("Profile_0017")}, null);

            for (int i = 0; i < zCountryList.Count; ++i)
            {
                var zCountryData = zCountryList[i];
            
                // Countries are keyed by their string country id, not by a number, so no parsing
                // happens on confirm.
                string zItemKey = zCountryData._countryId;
                ResourcesManager.AssetLoadPathType zPathType
                    = ResourcesManager.AssetLoadPathType.Country_M;

                _countrySelection.AddItem(zItemKey, zCountryData._categoryText, true, null, 
                                          zResourcesMgr.GetAssetTypePath(zItemKey, zPathType, false),
                                          zResourcesMgr.GetAssetTypePath(zItemKey, zPathType, true),
                                          false, "", null, null);
            }

            // The stored country code is used as the key directly, with no conversion.
            int zDisplayPage = _countrySelection.SelectItemWithKey(PlayerStaticData.UserCountryCode);
            _countrySelection.SetDisplayPage(zDisplayPage);
            _countrySelection.LoadDisplayPage();
        }

        /// <summary>
        /// Each SetUser* helper reads PlayerStaticData again, which is why the success handlers
        /// store the new value before calling them.
        /// </summary>
        private void SetUserEmblem()
        {
            PlayerStaticData.AttachUserEmblemTexture(_tex_emblem, PlayerStaticData.EmblemTexSize.M);
        }
        private void SetUserDegree()
        {
            PlayerStaticData.AttachUserDegreeTexture(_tex_degree, PlayerStaticData.DegreeTexSize.S);
        }
        private void SetUserCountry()
        {
            PlayerStaticData.AttachUserCountryTexture(_tex_country, PlayerStaticData.CountryTexSize.M);
        }
        private void SetUserRankIcon()
        {
            PlayerStaticData.AttachUserRankTexture(_tex_rankIcon, PlayerStaticData.RankTexSize.L);
        }
        private void SetUserName()
        {
            _label_userName.text = PlayerStaticData.UserName;
        }

        // Common Button
        private void OnClickRankingBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Ranking, null);
        }
        /// <summary>
        /// The flag is cleared before the dialog opens, so a flag left from an earlier dialog
        /// cannot stop this dialog's close handler from reselecting.
        /// </summary>
        private void OnClickChangeEmblemBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Open emblem list
            _isChangingEmblem = false;
            // The dialog works on the shared _emblemSelection instance, so whatever the user picks
            // stays selected until OnCloseEmblemSelection reselects.
            var zDialog = DialogBase.CreateImageSelectionDialog(_emblemSelection, "Profile_0004",
                                                                 DialogBase.Size.M);
            zDialog.onPushButton1 += () =>
            {
                // No request is sent when the key is empty or equals the stored id, for example
                // stored 5 and selected "5". The flag then stays false, and closing the dialog
                // reselects.
                string zSelectedEmblemId = _emblemSelection.GetSelectedItemKey();
                if (string.IsNullOrEmpty(zSelectedEmblemId))
                {
                    // Do nothing
                }
                else if (PlayerStaticData.UserEmblemID.ToString() == zSelectedEmblemId)
                {
                    // Do nothing
                }
                else
                {
                    // Safe to parse here because emblem keys were built from int ids in
                    // InitEmblemSelection.
                    var zTask = new EmblemUpdateTask();
                    zTask.SetParameter(int.Parse(zSelectedEmblemId));
                    StartCoroutine(Toolbox.NetworkManager.Connect(
                                       zTask, 
                                       OnSuccess_ChangeEmblem,
                                       null,
                                       OnError_ChangeEmblem,
                                       true, false, true));
                    // With the flag set, the close handler leaves reselection to
                    // OnSuccess_ChangeEmblem or OnError_ChangeEmblem.
                    _isChangingEmblem = true;
                }
            };
            // Handlers are attached with += on a dialog that is created new on each click.
            zDialog.OnClose += () =>
            {
                if (!_isChangingEmblem)
                {
                    OnCloseEmblemSelection();
                }
            };
        }
        /// <summary>
        /// Reselects the stored emblem, so a choice that was cancelled or rejected is dropped from
        /// the list.
        /// </summary>
        private void OnCloseEmblemSelection()
        {
            // Re-select item.
            int zDisplayPage = _emblemSelection.SelectItemWithKey("" + PlayerStaticData.UserEmblemID);
            _emblemSelection.SetDisplayPage(zDisplayPage);
            // Runs after SetDisplayPage, so the page that is kept loaded is the one holding the
            // stored value.
            _emblemSelection.UnloadAllPageExceptDisplayPage();
            _emblemSelection.LoadDisplayPage();
        }
        /// <summary>
        /// Runs before any reselection, so the list still holds the key the user chose, and that
        /// key becomes the stored emblem.
        /// </summary>
        private void OnSuccess_ChangeEmblem(NetworkTask.ResultCode code)
        {
            _isChangingEmblem = false;

            PlayerStaticData.UserEmblemID = int.Parse(_emblemSelection.GetSelectedItemKey());
            SetUserEmblem();

            OnCloseEmblemSelection();
        }
        /// <summary>
        /// The stored id is unchanged, so reselecting puts the list back on the previous emblem.
        /// </summary>
        private void OnError_ChangeEmblem(int code)
        {
            _isChangingEmblem = false;

            OnCloseEmblemSelection();
        }


        /// <summary>
        /// Works like the emblem flow, except that an empty key is allowed, because it stands for
        /// the leading entry with no country.
        /// </summary>
        private void OnClickChangeCountryBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Open country list
            _isChangingCountry = false;
            var zDialog = DialogBase.CreateImageSelectionDialog(_countrySelection, "Profile_0005",
                                                                 DialogBase.Size.M);
            zDialog.onPushButton1 += () =>
            {
                string zSelectedCountryCode = _countrySelection.GetSelectedItemKey();
                // Nothing is sent when the codes are equal, or when both are null or empty. For
                // example, a stored null and a selected "" differ under == but still send nothing.
                if (PlayerStaticData.UserCountryCode == zSelectedCountryCode)
                {
                    // Do nothing.
                }
                else if (string.IsNullOrEmpty(PlayerStaticData.UserCountryCode)
                         && string.IsNullOrEmpty(zSelectedCountryCode))
                {
                    // Do nothing.
                }
                else
                {
                    var zTask = new CountryCodeSetTask();
                    // The code may be the empty string when the leading entry was chosen.
                    zTask.SetParameter(zSelectedCountryCode);
                    StartCoroutine(Toolbox.NetworkManager.Connect(
                                       zTask,
                                       OnSuccess_ChangeCountry,
                                       null,
                                       OnError_ChangeCountry,
                                       true, false, true));
                    _isChangingCountry = true;
                }
            };
            zDialog.OnClose += () =>
            {
                if (!_isChangingCountry)
                {
                    OnCloseCountrySelection();
                }
            };
        }
        private void OnCloseCountrySelection()
        {
            // Re-select item.
            int zDisplayPage = _countrySelection.SelectItemWithKey(PlayerStaticData.UserCountryCode);
            _countrySelection.SetDisplayPage(zDisplayPage);
            _countrySelection.UnloadAllPageExceptDisplayPage();
            _countrySelection.LoadDisplayPage();
        }
        /// <summary>
        /// Stores the chosen key as given, including the empty string, and then refreshes the
        /// country texture.
        /// </summary>
        private void OnSuccess_ChangeCountry(NetworkTask.ResultCode code)
        {
            _isChangingCountry = false;

            PlayerStaticData.UserCountryCode = _countrySelection.GetSelectedItemKey();
            SetUserCountry();

            OnCloseCountrySelection();
        }
        /// <summary>
        /// The stored code is kept, so reselecting returns the list to it.
        /// </summary>
        private void OnError_ChangeCountry(int code)
        {
            _isChangingCountry = false;

            OnCloseCountrySelection();
        }

        /// <summary>
        /// Same flow as the emblem change, using the degree list and DegreeUpdateTask.
        /// </summary>
        private void OnClickChangeDegreeBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Open degree list
            _isChangingDegree = false;
            var zDialog = DialogBase.CreateImageSelectionDialog(_degreeSelection, "Profile_0006",
                                                                 DialogBase.Size.M);
            zDialog.onPushButton1 += () =>
            {
                // Empty keys and the currently stored id send nothing, exactly as in the emblem
                // dialog.
                string zSelectedDegreeId = _degreeSelection.GetSelectedItemKey();
                if (string.IsNullOrEmpty(zSelectedDegreeId))
                {
                    // Do nothing
                }
                else if (PlayerStaticData.UserDegreeID.ToString() == zSelectedDegreeId)
                {
                    // Do nothing
                }
                else
                {
                    var zTask = new DegreeUpdateTask();
                    zTask.SetParameter(int.Parse(zSelectedDegreeId));
                    StartCoroutine(Toolbox.NetworkManager.Connect(
                                       zTask,
                                       OnSuccess_ChangeDegree,
                                       null,
                                       OnError_ChangeDegree,
                                       true, false, true));
                    _isChangingDegree = true;
                }
            };
            zDialog.OnClose += () =>
            {
                if (!_isChangingDegree)
                {
                    OnCloseDegreeSelection();
                }
            };
        }
        /// <summary>
        /// Reselects the stored degree and frees every loaded page except the one shown.
        /// </summary>
        private void OnCloseDegreeSelection()
        {
            // Re-select item.
            int zDisplayPage = _degreeSelection.SelectItemWithKey("" + PlayerStaticData.UserDegreeID);
            _degreeSelection.SetDisplayPage(zDisplayPage);
            _degreeSelection.UnloadAllPageExceptDisplayPage();
            _degreeSelection.LoadDisplayPage();
        }
        /// <summary>
        /// Reads the chosen key before OnCloseDegreeSelection reselects, so the new id is the one
        /// stored and displayed.
        /// </summary>
        private void OnSuccess_ChangeDegree(NetworkTask.ResultCode code)
        {
            _isChangingDegree = false;

            PlayerStaticData.UserDegreeID = int.Parse(_degreeSelection.GetSelectedItemKey());
            SetUserDegree();

            OnCloseDegreeSelection();
        }
        private void OnError_ChangeDegree(int code)
        {
            _isChangingDegree = false;

            OnCloseDegreeSelection();
        }

        /// <summary>
        /// Opens a text input dialog for the name. The 12 passed here is also inserted into the
        /// Title_0024 text.
        /// </summary>
        private void OnClickChangeUserNameBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            var zSystemTextMgr = Data.SystemText;
        
            var zDialog = UIManager.GetInstance().CreateInputDialogClose
                (24, 12, UIInput.KeyboardType.Default);
            zDialog.SetTitleLabel(zSystemTextMgr.Get("Profile_0007"));

            var zArea   = zDialog.InputAreaObjs;
            var zLabels = zArea.labels;
            // Label 0 is filled with the current name and read back on confirm, so it carries the
            // edited text. Label 1 is not touched here.
            zLabels[0].text = PlayerStaticData.UserName;
            zLabels[2].text = zSystemTextMgr.Get("Title_0002");
            zLabels[3].text = zSystemTextMgr.Get("Title_0024", new string[]{12.ToString()});
            // Assigned with =, unlike the += used on the image dialogs, so this dialog has exactly
            // one confirm handler.
            zDialog.onPushButton1 = () =>
            {
                _tmpUserName = zLabels[0].text;
                // An unchanged name sends no request. No error handler is passed, so on failure
                // nothing here runs and the stored name stays as it was.
                if (PlayerStaticData.UserName != _tmpUserName)
                {
                    var zTask = new NameUpdateTask();
                    zTask.SetParameter(_tmpUserName);
                    StartCoroutine(Toolbox.NetworkManager.Connect(
                                       zTask, 
                                       OnSuccess_ChangeName,
                                       null,
                                       null,
                                       true, false, true));
                }
            };
        }
        /// <summary>
        /// Stores the name kept in _tmpUserName, updates the label, and shows a confirmation that
        /// includes the new name.
        /// </summary>
        private void OnSuccess_ChangeName(NetworkTask.ResultCode code)
        {
            PlayerStaticData.UserName = _tmpUserName;
            SetUserName();

            var zSystemTextMgr = Data.SystemText;
            UIManager.GetInstance().CreateConfirmationDialog(zSystemTextMgr.Get("Profile_0014",
                                                                                new string[]{_tmpUserName}));
        }

        private void OnClickCopyUserIdBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // The clipboard gets the plain decimal id, without the spacing or the GetUserIDHidden
            // step applied to the on-screen label.
            NativePluginWrapper.SetStringToClipboard("" + PlayerStaticData.UserViewerID);

            // 「コピーしました。」ダイアログ
            var zSystemTextMgr = Data.SystemText;
            UIManager.GetInstance().CreateConfirmationDialog(zSystemTextMgr.Get("Profile_0015"));
        }

        private void OnClickRankListBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // to rankList texture
            var zObjRankListTex   = _texRankList.gameObject;
            var zTransRankListTex = _texRankList.transform;
            // The texture's transform is saved before SetObj, so that closing the dialog can
            // restore it exactly.
            var backup = new TransformBackup();
            backup.Save(zTransRankListTex);
        
            var zSystemTextMgr = Data.SystemText;
            var zDialog = UIManager.GetInstance().CreateDialogClose(false);
            zDialog.SetSize(DialogBase.Size.M);
            zDialog.SetTitleLabel(zSystemTextMgr.Get("Profile_0012"));
            zDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            // On close, the saved transform is restored and the texture is hidden again, leaving
            // it as Init left it.
            zDialog.OnClose = () =>
                              {
                                  backup.Restore(zTransRankListTex);
                                  zObjRankListTex.SetActive(false);
                              };
            // The object is activated only after it has been handed to the dialog at its current
            // local position.
            zDialog.SetObj(zObjRankListTex, zTransRankListTex.localPosition);
            zObjRankListTex.SetActive(true);
        }
        
        private void OnClickMasterMenuBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // The menu opens only once the owner reports the master menu info as received.
            // Otherwise a Profile_0024 confirmation is shown instead, and the dialog-open sound is
            // not played.
            if (_mainScript.IsGotMasterMenuInfo)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_DIALOG_OPEN);
                StartCoroutine(_masterMenu.Open());
            }
            else
            {
                var zSystemTextMgr = Data.SystemText;
                UIManager.GetInstance().CreateConfirmationDialog(zSystemTextMgr.Get("Profile_0024"));
            }
        }
#endregion
    }
}
