/*
 * Drives the profile screen. On first start it builds the top bar, eight tabs and both pages. On
 * each open, Init waits for global loading and any running Final, then requests master history
 * (only at master rank), emblem info and degree info one after another, and initialises the pages.
 * The lock counter sets this order: each request or asset load calls Lock, its callback calls
 * Unlock, and Init yields until the count is back to zero, so helpers such as MasterMenu can
 * extend the wait. Final unloads every collected path and waits for both pages.
 */
using UnityEngine;
using Cute;
using Tellalin.Extensions;
using Wizard.Scripts.Network.Data.DataDefine.Profile;
using Wizard.UI.Common;
using Wizard.Scripts.Network.Task.Ranking;

namespace Wizard.UI.Profile
{
    using System.Collections;
    using System.Collections.Generic;

    public class ProfileUI : UIBase
    {
        [SerializeField] private GameObject _preventTouchObject = null;
        [SerializeField] private TabList    _tabList            = null;
        [SerializeField] public ClassWinNumList _classWinNumList     = null;
        [SerializeField] private MainPage   _mainPage           = null;
        [SerializeField] private ClassPage  _classPage          = null;
        [SerializeField] public int         _activePanelDepth   = 15;
        [SerializeField] public int         _inactivePanelDepth = 13;
        
        /// <summary>
        /// These durations are used by StartTweenAlpha and by the touch block in ChangePage.
        /// </summary>
        [SerializeField] float _appearTime      = 0.1f;
        [SerializeField] float _disappearTime   = 0.05f;

        const int MAIN_PAGE_NO  = 0;
        const int PAGE_NO_ONSTART = 0; //使用されていないので、消去してもよい

        List<string> _loadList = new List<string>();

        /// <summary>
        /// Static, so a new Init waits while a previous screen's Final is still running on the
        /// UIManager.
        /// </summary>
        static bool s_isFinalizing  = false;
        /// <summary>
        /// Raised by Lock and lowered by Unlock; Init waits while it is above zero.
        /// </summary>
        int         _lockCnt        = 0;
        /// <summary>
        /// Each ActivatePreventTouch adds one and schedules one decrement. The blocker turns off
        /// only at zero, so overlapping blocks last until the latest one ends.
        /// </summary>
        int         _preventTouchActiveCnt  = 0;

        /// <summary>
        /// True only after a successful request that returned at least one history entry.
        /// </summary>
        public bool IsGotMasterMenuInfo { get; private set; }
        public int  PrevPageNo          { get; private set; }
        public int  DispPageNo          { get; private set; }


        public override bool IsUseCommonBackground()
        {
            return true;
        }

        /// <summary>
        /// ゲームの呼び出しから最初にコールされる
        /// </summary>
        public override void onFirstStart()
        {
            IsShowFooterMenu = true;
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 6;
            GameObject topBar = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("OtherTop_0001"),
                UIManager.ViewScene.MyPage, true, param);
            topBar.layer = LayerMask.NameToLayer("MyPage");

            CreateTab();
            _classWinNumList.Create();
            _mainPage.Create(this);
            _classPage.Create(this);

            base.onFirstStart();
        }

        /// <summary>
        /// ゲームの呼び出し後、UIを表示する直前にコールされる
        /// </summary>
        protected override void onOpen()
        {
            base.onOpen();

            StartCoroutine(Init());
        }

        /// <summary>
        /// UIを終了する直前にコールされる
        /// </summary>
        protected override void onClose()
        {
            // Unity stops the coroutines of a deactivated object, so Final runs on the UIManager
            // instead of this component.
            UIManager.GetInstance().StartCoroutine(Final());
        }

        /// <summary>
        /// This hides the base member of the same name. The paths collected here are unloaded
        /// together in Final.
        /// </summary>
        public new void AddToLoadList(string path)
        {
            _loadList.Add(path);
        }

        public void AddToLoadList(List<string> pathList)
        {
            _loadList.AddRange(pathList);
        }

        public void RemoveFromLoadList(string path)
        {
            // List.Remove drops only the first matching path, so a path added twice stays listed
            // once.
            _loadList.Remove(path);
        }

        public void RemoveFromLoadList(List<string> pathList)
        {
            for (int i = 0; i < pathList.Count; ++i)
            {
                RemoveFromLoadList(pathList[i]);
            }
        }

        /// <summary>
        /// Every Lock needs exactly one Unlock. A missing Unlock leaves Init yielding forever.
        /// </summary>
        public void Lock()
        {
            _lockCnt++;
        }

        public void Unlock()
        {
            _lockCnt--;
        }

        bool IsLocked()
        {
            return _lockCnt > 0;
        }

        public bool IsOpenMasterMenu()
        {
            return PlayerStaticData.IsMasterRank();
        }

        /// <summary>
        /// TweenAlphaを再生するために必要なメソッド
        /// 別にここである必要はないけど、必要ないって抹消していいかわからないので残しておく
        /// </summary>
        public float StartTweenAlpha(TweenAlpha ta, bool isAppear, bool isAnimate)
        {
            // The duration is returned so the caller can wait. Without animation, from and to are
            // both the target and the duration is 0, so the final alpha applies at once.
            if (isAnimate)
            {
                ta.from     = isAppear ? 0.0f : 1.0f;
                ta.to       = isAppear ? 1.0f : 0.0f;
                ta.duration = isAppear ? _appearTime : _disappearTime;
            }
            else
            {
                ta.from     = ta.to = isAppear ? 1.0f : 0.0f;
                ta.duration = 0.0f;
            }

            ta.ResetToBeginning();
            ta.PlayForward();

            return ta.duration;
        }

        /// <summary>
        /// UIが表示される直前に毎回コールされる
        /// </summary>
        /// <returns></returns>
        private IEnumerator Init()
        {
            while (!Global.IS_LOAD_ALLDONE)
            {
                yield return null;
            }
            while (s_isFinalizing)
            {
                yield return null;
            }

            // This is reset on every open so that stale master data from an earlier visit is not
            // used.
            IsGotMasterMenuInfo = false;

            // Master情報無いならスキップ
            if (IsOpenMasterMenu())
            {
                MyMasterPointHistoriesTask task = new MyMasterPointHistoriesTask();
                task.SetParameter();
                task.SkipCuteTimeOutPopup();
                task.SkipCuteHttpStatusErrorPopup();
                task.SkipAllCuteResultCodeCheckErrorPopup();
                StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSuccess_GetMasterMenuInfo, OnFailure_GetMasterMenuInfo, OnError_GetMasterMenuInfo));

                // Lock is called after the request starts. If the callback ran at once, the count
                // would go from -1 to 0 and the loop would not wait.
                Lock();
                while (IsLocked())
                {
                    yield return null;
                }
            }

            // 紋章情報取得
            {
                EmblemInfoTask task = new EmblemInfoTask();
                task.SkipCuteTimeOutPopup();
                task.SkipCuteHttpStatusErrorPopup();
                task.SkipAllCuteResultCodeCheckErrorPopup();
                StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSuccess_GetInfo, OnFailure_GetInfo, OnError_GetInfo));
            }
            // Lock and the wait after each request make the three requests run one after another.
            Lock();

            while (IsLocked())
            {
                yield return null;
            }

            // 極み情報取得
            {
                DegreeInfoTask task = new DegreeInfoTask();
                task.SetParameter(0);
                task.SkipCuteTimeOutPopup();
                task.SkipCuteHttpStatusErrorPopup();
                task.SkipAllCuteResultCodeCheckErrorPopup();
                StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSuccess_GetInfo, OnFailure_GetInfo, OnError_GetInfo));
            }
            Lock();

            while (IsLocked())
            {
                yield return null;
            }

            // The page Inits may call Lock again, for example MasterMenu's texture load, so the
            // loop below waits for them.
            _tabList.Reset();
            _classWinNumList.Init();
            _mainPage.Init();
            _classPage.Init();

            while (IsLocked())
            {
                yield return null;
            }

            // Both numbers are set to -1 so the equality check in ChangePage does not skip
            // switching to page 0.
            PrevPageNo = DispPageNo = -1;
            ChangePage(MAIN_PAGE_NO, false);

            UIManager.GetInstance().OnReadyViewScene();
        }

        /// <summary>
        /// UIが終了される直前にコールされる
        /// </summary>
        /// <returns></returns>
        IEnumerator Final()
        {
            s_isFinalizing = true;

            GameMgr.GetIns().GetSoundMgrIns().StopVoiceAll(0.5f);

            // 使っていない素材を画面を閉じるタイミングで削除
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadList);
            _loadList.Clear();

            yield return _mainPage.Final();
            yield return _classPage.Final();

            s_isFinalizing = false;

            //NGUI終了処理
            base.onClose();
        }

        /// <summary>
        /// マンスリー情報取得成功時コールバック処理
        /// </summary>
        /// <param name="code"></param>
        void OnSuccess_GetMasterMenuInfo(NetworkTask.ResultCode code)
        {
            // A null history object or an empty list counts as not received.
            IsGotMasterMenuInfo = (Data.MyMasterPointHistories != null && Data.MyMasterPointHistories.rankingHistories.Count > 0);
            Unlock();
        }

        //取得失敗時のリトライ回数に制限がかかっている場合失敗になる
        void OnFailure_GetMasterMenuInfo(NetworkTask.ResultCode code)
        {
            CommonError_GetMasterMenuInfo();
        }

        //通信エラーの場合の失敗コールバック処理
        void OnError_GetMasterMenuInfo(int code)
        {
            CommonError_GetMasterMenuInfo();
        }

        void CommonError_GetMasterMenuInfo()
        {
            //失敗したらマンスリーメニュー非表示
            IsGotMasterMenuInfo = false;
            // Both failure paths unlock, so a failed request hides the master info but does not
            // stall Init.
            Unlock();
        }

        void OnSuccess_GetInfo(NetworkTask.ResultCode code)
        {
            Unlock();
        }

        void OnFailure_GetInfo(NetworkTask.ResultCode code)
        {
            Unlock();
        }

        void OnError_GetInfo(int code)
        {
            Unlock();
        }

        void CreateTab()
        {
            // Eight tabs: index 0 is the main page and 1 to 7 are class pages. The sprite names
            // run from class_tab_00 to class_tab_07.
            int tabNum = 7 + 1;
            for (int tabIndex = 0; tabIndex < tabNum; ++tabIndex)
            {
                bool isAttributeTab = (tabIndex == 0);
                // The for variable is shared across iterations. Without this copy, every tab's
                // delegate would see the final value 8.
                int newIdx = tabIndex;
                Tab tab = _tabList.AddTab(delegate { ChangePage(newIdx, true); }, "class_tab_" + tabIndex.ToString("00"));
                tab.name = (isAttributeTab ? "Main" : "Class_" + tabIndex.ToString()) + "(Clone)";
            }
        }

        void ChangePage(int pageNo, bool isAnimate)
        {
            // Tapping the tab that is already shown does nothing and adds no touch block.
            if (DispPageNo == pageNo)
            {
                return;
            }

            PrevPageNo = DispPageNo;
            DispPageNo = pageNo;

            bool isMainPage = (pageNo == MAIN_PAGE_NO);
            // Both pages get the previous and new page numbers, so the class page can tell which
            // tab was chosen.
            _mainPage.SetActive(isMainPage, isAnimate, PrevPageNo, DispPageNo);
            _classPage.SetActive(!isMainPage, isAnimate, PrevPageNo, DispPageNo);

            // Touch is blocked for the longer of the two times, for example 0.1 s with the
            // defaults 0.1 and 0.05.
            ActivatePreventTouch(Mathf.Max(_appearTime, _disappearTime));
        }


        /// <summary>
        /// 画面を操作不能にし、指定した時間が経過したら解除する
        /// </summary>
        void ActivatePreventTouch(float time)
        {
            // A time of zero or less does not block or change the count.
            if (time <= 0.0f)
            {
                return;
            }

            ++_preventTouchActiveCnt;

            Invoke("InactivatePreventTouch", time);
            if (!_preventTouchObject.activeSelf)
            {
                _preventTouchObject.SetActive(true);
            }
        }

        /// <summary>
        /// 指定カウントをデクリメントし、0になったら画面の操作を解除する
        /// </summary>
        void InactivatePreventTouch()
        {
            // The blocker turns off only when the last pending block has expired.
            if ((--_preventTouchActiveCnt) <= 0)
            {
                if (_preventTouchObject.activeSelf)
                {
                    _preventTouchObject.SetActive(false);
                }
            }
        }
    }
}
