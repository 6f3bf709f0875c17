/*
 * Shows the master rank panel of the profile screen: the current season's name, term, points and
 * rank drawn as digit sprites, a grand master progress gauge with three season slots, and buttons
 * to the past-season list and the ranking scene. Create must run first to set the labels and click
 * handlers and to keep the owning ProfileUI. Init then uses that owner's lock count and load list
 * while the symbol texture loads, and reads the first master point history entry. Open waits for a
 * grand master request before fading in. Close removes the hidden tap dialog, fades out and
 * deactivates the object after a short delay.
 */
using Cute;
using Tellalin.Extensions;
using UnityEngine;
using Wizard.Scripts.Network.Data.DataDefine.Master;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.UI.Ranking;

namespace Wizard.UI.Profile
{
    public class MasterMenu : MonoBehaviour
    {
        /// <summary>
        /// Blocking object that is switched on while the appear and disappear animations play.
        /// </summary>
        [SerializeField] private GameObject _obj_preventTouch = null;
        [SerializeField] private GameObject _obj_backgroundBtn = null;
        [SerializeField] private GameObject _obj_backgroundEffect = null;
        [SerializeField] private UITexture _tex_symbolLeft = null;
        [SerializeField] private UITexture _tex_symbolRight = null;
        [SerializeField] private TweenScale _tweenScale_line = null;

        [SerializeField] private UILabel _label_seasonName = null;
        [SerializeField] private UILabel _label_seasonTerm = null;
        [SerializeField] private UILabel _label_masterRanking = null;
        [SerializeField] private UIGrid _grid_rankingOrder = null;
        /// <summary>
        /// Template cloned once per rank digit under _grid_rankingOrder. It is hidden in Awake, so
        /// only the clones are ever visible.
        /// </summary>
        [SerializeField] private GameObject _partsRankingOrderSprite = null;
        [SerializeField] private UILabel _label_headline_masterPoint = null;
        [SerializeField] private UILabel _label_masterPoint = null;

        [SerializeField] private GameObject _obj_pastRankingBtn = null;
        [SerializeField] private UILabel _label_pastRankingBtn = null;
        [SerializeField] private GameObject _obj_rankingBtn = null;
        [SerializeField] private UILabel _label_rankingBtn = null;
        [SerializeField] private GameObject _obj_okBtn = null;
        [SerializeField] private UILabel _label_okBtn = null;

        [SerializeField] private PastMasterRanking _pastMasterRanking = null;

        /// <summary>
        /// The three appear arrays are read by the same index, so the duration and delay lists need
        /// at least as many entries as the tween list. Open also reads indices 0 and 2 directly, so
        /// both lists need at least three entries.
        /// </summary>
        [SerializeField] private TweenAlpha[] _tweenAlphaList_appearAnim = null;
        [SerializeField] private float[] _durationList_appearAnim = null;
        [SerializeField] private float[] _delayList_appearAnim = null;

        /// <summary>
        /// Parent of every grand master widget; GrandMasterMenuInit hides it whole when grand
        /// master data is unavailable.
        /// </summary>
        [SerializeField]
        private GameObject _grandMasterObjectRoot = null;

        [SerializeField]
        private UILabel _label1stSeasonName = null;

        [SerializeField]
        private UILabel _label1stSeasonPointName = null;

        [SerializeField]
        private UILabel _label1stSeasonPoint = null;

        [SerializeField]
        private UILabel _label2ndSeasonName = null;

        [SerializeField]
        private UILabel _label2ndSeasonPointName = null;

        [SerializeField]
        private UILabel _label2ndSeasonPoint = null;

        [SerializeField]
        private UILabel _label3rdSeasonName = null;

        [SerializeField]
        private UILabel _label3rdSeasonPointName = null;

        [SerializeField]
        private UILabel _label3rdSeasonPoint = null;

        [SerializeField]
        private UILabel _labelTotalGrandMasterPoint = null;

        [SerializeField]
        private UILabel _labelNextGrandMasterTitle = null;

        [SerializeField]
        private UILabel _labelNextGrandMasterPoint = null;

        [SerializeField]
        private UISprite _gaugeSprite = null;

        [SerializeField]
        private UILabel _labelGrandMasterClear = null;

        /// <summary>
        /// Owner set in Create. Init dereferences it, so Create has to run before Init.
        /// </summary>
        private ProfileUI _mainScript = null;
        
        /// <summary>
        /// Invisible close dialog created by Open. It also marks the menu as open: Close returns at
        /// once while it is null, so the close steps run at most once per Open.
        /// </summary>
        DialogBase _dummyDialog = null;

        private const string SYMBLE_TEX_NAME = "bg_master_menu";

        /// <summary>
        /// Number of grand master seasons. The masterPoint and period arrays and the three label
        /// sets are indexed from 0 to 2.
        /// </summary>
        private const int GRAND_MASTER_SEASON_MAX = 3;

        private void Awake()
        {
            _partsRankingOrderSprite.SetActive(false);
        }

        public void Create(ProfileUI mainScript)
        {
            _mainScript = mainScript;

            SystemText systemText = Data.SystemText;

            _label_masterRanking.text       = systemText.Get("Profile_0019");
            _label_headline_masterPoint.text= systemText.Get("Profile_0020");
            _label_pastRankingBtn.text      = systemText.Get("Profile_0021");
            _label_rankingBtn.text          = systemText.Get("Profile_0022");
            _label_okBtn.text               = systemText.Get("Common_0004");

            // A tap on the background closes the menu exactly as the OK button does.
            UIEventListener.Get(_obj_backgroundBtn).onClick = OnClickOkBtn;

            UIEventListener.Get(_obj_pastRankingBtn).onClick    = OnClickPastRankingBtn;
            UIEventListener.Get(_obj_rankingBtn).onClick        = OnClickRankingBtn;
            UIEventListener.Get(_obj_okBtn).onClick             = OnClickOkBtn;

            _pastMasterRanking.Create();
        }

        /// <summary>
        /// プロフィール画面のAwakeからのCreate処理の直後に呼んでください
        /// </summary>
        public void Init()
        {
            

            //表示条件を満たしていない場合は、素材を読み込まない
            if (!_mainScript.IsOpenMasterMenu() || !_mainScript.IsGotMasterMenuInfo)
            {
                // Returning here also stops Init from reading rankingHistories[0], because
                // IsGotMasterMenuInfo is only true when that list has at least one entry.
                return;
            }

            ResourcesManager resMgr = Toolbox.ResourcesManager;

            string symbolTexFullPath_group = resMgr.GetAssetTypePath(SYMBLE_TEX_NAME, ResourcesManager.AssetLoadPathType.UiOtherTexture);
            // Lock raises the owner's count, so ProfileUI.Init keeps yielding until the load
            // callback calls Unlock. The group path goes into the load list so ProfileUI.Final
            // unloads it when the screen closes.
            _mainScript.Lock();
            _mainScript.AddToLoadList(symbolTexFullPath_group);
            resMgr.StartCoroutine_LoadAssetGroupAsync(
                symbolTexFullPath_group, 
                () =>
                {
                    // The same texture name is resolved again with the extra true argument, and
                    // that result, not the group path, is what LoadObject receives.
                    string symbolTexFullPath = resMgr.GetAssetTypePath(SYMBLE_TEX_NAME, ResourcesManager.AssetLoadPathType.UiOtherTexture, true);
                    Texture symbolTexture = resMgr.LoadObject(symbolTexFullPath) as Texture;
                    _tex_symbolRight.mainTexture = symbolTexture;
                    _tex_symbolLeft.mainTexture = symbolTexture;

                    _mainScript.Unlock();
                });

            // Entry 0 is the current season; PastMasterRanking lists the entries from index 1
            // onward.
            MyMasterRanking history = Data.MyMasterPointHistories.rankingHistories[0];
            bool isCalculated       = history.isCalculated;

            _label_seasonName.text  = Data.Master.MasterRankingSeasonTextDic[history.periodId];
            _label_seasonTerm.text  = ConvertTime.ToLocal(history.beginTime, history.endTime, ConvertTime.FORMAT.TIME_DATE_LONG);
            // A season that is not calculated yet shows "0" instead of its stored score.
            _label_masterPoint.text = isCalculated ? history.score.ToString() : "0";

            //「ランキング順位」掲示
            if (isCalculated && history.rank > 0)
            {
                string rankingString = history.rank.ToString();
                for (int i = 0; i < rankingString.Length; ++i)
                {
                    UISprite sprite = NGUITools.AddChild(_grid_rankingOrder.gameObject, _partsRankingOrderSprite).GetComponent<UISprite>();
                    sprite.gameObject.SetActive(true);
                    sprite.spriteName = "number_master_menu_" + rankingString[i];
                }
            }
            else
            {
                UISprite sprite = NGUITools.AddChild(_grid_rankingOrder.gameObject, _partsRankingOrderSprite).GetComponent<UISprite>();
                sprite.gameObject.SetActive(true);
                sprite.spriteName = "number_master_menu_nothing";
            }

            _pastMasterRanking.Init();
        }

        private void OnClickPastRankingBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            _pastMasterRanking.Open();
        }

        private void OnClickRankingBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // The ranking start type is stored in a static field before the scene change is
            // requested.
            RankingUI.s_rankingTypeOnStart = RankingUI.RANKING_TYPE.MIN;

            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Ranking, null);

            // Close also destroys the hidden tap dialog created by Open.
            Close();
        }

        private void OnClickOkBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);

            Close();
        }

        /// <summary>
        /// 演出ON の Open
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator Open()
        {
            var taskWaitFlag = false;
            var task = new GetGrandMasterTask();
            // The callback sets the flag whatever code it receives, so the menu continues even
            // when the request does not succeed. Connect runs on the UIManager rather than on this
            // component, which stays inactive until after the wait.
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, code => { taskWaitFlag = true; }));

            while (!taskWaitFlag)
            {
                yield return null;
            }
            
            GrandMasterMenuInit();
            
            gameObject.SetActive(true);
            // The grid is repositioned after activation so that the digit sprites added in Init
            // are laid out.
            _grid_rankingOrder.Reposition();
            
                // Every tween restarts from alpha 0 to 1 with its own duration and delay taken
                // from the matching index.
                for (int i = 0; i < _tweenAlphaList_appearAnim.Length; ++i)
            {
                TweenAlpha ta = _tweenAlphaList_appearAnim[i];
                ta.from     = 0.0f;
                ta.to       = 1.0f;
                ta.duration = _durationList_appearAnim[i];
                ta.delay    = _delayList_appearAnim[i];
                ta.ResetToBeginning();
                ta.PlayForward();
            }

            GameObject effectObj = _obj_backgroundEffect;
            effectObj.SetActive(true);
            // The first duration sets both the background fade and the touch block. For example,
            // if it is 0.3, touches are blocked for 0.3 s.
            float baseDuration = _durationList_appearAnim[0];
            iTween.FadeTo(effectObj, iTween.Hash("alpha", 1.0f, "time", baseDuration));

            TweenScale ts = _tweenScale_line;
            // The line scales in 40% of the third duration. For example, 0.5 gives 0.2 s, started
            // after the third delay.
            ts.duration = _durationList_appearAnim[2] * 0.4f;
            ts.delay    = _delayList_appearAnim[2];
            ts.ResetToBeginning();
            ts.PlayForward();


            ActivatePreventTouch();
            // Invoke finds the method by its name string, so renaming InactivatePreventTouch would
            // make this call do nothing.
            Invoke("InactivatePreventTouch", baseDuration);
            

            //タップ領域
            _dummyDialog = UIManager.GetInstance().CreateDialogClose();
            // The dialog is kept hidden, with no background view. It serves only as a hook, so
            // that any close of it runs Close through OnCloseStart.
            _dummyDialog.gameObject.SetActive(false);
            //背景透過
            _dummyDialog.InactiveBackView();
            _dummyDialog.OnCloseStart += delegate { Close(); };
           
        }

        /// <summary>
        /// 演出ON の Close
        /// </summary>
        private void Close()
        {
            if (_dummyDialog == null)
            {
                return;
            }

            DialogBase dialog = _dummyDialog;
            // The field is cleared before CloseWithoutSelect. If closing the dialog raises
            // OnCloseStart, the nested Close call returns at the null guard.
            _dummyDialog = null;

            dialog.CloseWithoutSelect();
            GameObject.Destroy(dialog.gameObject);

            // Every tween fades from 1 to 0 in 0.1 s with no delay. The object is deactivated
            // after that same time.
            float disappearTime = 0.1f;
            for (int i = 0; i < _tweenAlphaList_appearAnim.Length; ++i)
            {
                TweenAlpha ta = _tweenAlphaList_appearAnim[i];
                ta.from     = 1.0f;
                ta.to       = 0.0f;
                ta.duration = disappearTime;
                ta.delay    = 0.0f;
                ta.ResetToBeginning();
                ta.PlayForward();
            }

            // The background effect is hidden at once rather than faded.
            _obj_backgroundEffect.SetActive(false);

            Invoke("InacitivateMastersMenu", disappearTime);

            // The touch block stays on after the menu hides. The timed InactivatePreventTouch that
            // the next Open schedules turns it off.
            ActivatePreventTouch();
        }

        //Closeの TweenAnimation 終了時のイベント
        private void InacitivateMastersMenu()
        {
            gameObject.SetActive(false);
        }

        private void ActivatePreventTouch()
        { 
            _obj_preventTouch.SetActive(true);
        }

        //AppearAnimation/DisappearAnimation 終了時のイベント
        private void InactivatePreventTouch()
        {
            _obj_preventTouch.SetActive(false);
        }

        private void GrandMasterMenuInit()
        {
            // The whole grand master section is hidden when grand master data is not available.
            if (!Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability)
            {
                _grandMasterObjectRoot.SetActive(false);
                return;
            }
            var grandMasterData = Data.Load.data.user_rank.grandMasterData;
            var myMasterPointHistory = Data.MyMasterPointHistories.rankingHistories[0];
            int nextGrandMasterPoint = 0;
            int nowGrandMasterPoint = 0;
            int goalGrandMasterPoint = 0;
            // For a player below grand master, the three season points are summed, and the current
            // season's index is found by its period id (it stays 0 if none matches). The gauge
            // then tracks whichever target is closer. For example, with a period target of 300 and
            // points {40,60,50}, the total is 150 and 150 remain. With a monthly target of 100 and
            // 50 points at index 2, only 50 remain, so the monthly branch is chosen: next 50, now
            // 50, goal 100.
            if (!PlayerStaticData.IsGrandMasterRank())
            {
                int totalGrandMasterPoint = 0;
                for (int i = 0; i < GRAND_MASTER_SEASON_MAX; i++)
                {
                    totalGrandMasterPoint += grandMasterData.masterPoint[i];
                }
                int nowSeasonIndex = 0;
                for (int i = 0; i < GRAND_MASTER_SEASON_MAX; i++)
                {
                    if (myMasterPointHistory.periodId == grandMasterData.period[i])
                    {
                        nowSeasonIndex = i;
                        break;
                    }
                }

                if (grandMasterData.targetMasterPointOfPeriod - totalGrandMasterPoint < 
                    grandMasterData.targetMasterPointOfMonth - grandMasterData.masterPoint[nowSeasonIndex])
                {
                    nextGrandMasterPoint  = grandMasterData.targetMasterPointOfPeriod - totalGrandMasterPoint;
                    nowGrandMasterPoint   = totalGrandMasterPoint;
                    goalGrandMasterPoint  = grandMasterData.targetMasterPointOfPeriod;
                }
                else
                {
                    nextGrandMasterPoint  = grandMasterData.targetMasterPointOfMonth - grandMasterData.masterPoint[nowSeasonIndex];
                    nowGrandMasterPoint   = grandMasterData.masterPoint[nowSeasonIndex];
                    goalGrandMasterPoint  = grandMasterData.targetMasterPointOfMonth;
                }
            }
            var systemText = Data.SystemText;
            if (PlayerStaticData.IsGrandMasterRank())
            {
                // A grand master sees a full gauge and the clear label, and the point labels are
                // hidden.
                _gaugeSprite.fillAmount = 1.0f;
                _labelGrandMasterClear.gameObject.SetActive(true);
                _labelNextGrandMasterTitle.gameObject.SetActive(false);
                _labelNextGrandMasterPoint.gameObject.SetActive(false);
                _labelTotalGrandMasterPoint.gameObject.SetActive(false);
            }
            else
            {
                // The gauge shows the fraction reached, for example 50 / 100 gives 0.5.
                _gaugeSprite.fillAmount = (float) nowGrandMasterPoint / (float) goalGrandMasterPoint;
                _labelGrandMasterClear.gameObject.SetActive(false);
                _labelNextGrandMasterTitle.gameObject.SetActive(true);
                _labelNextGrandMasterPoint.gameObject.SetActive(true);
                _labelTotalGrandMasterPoint.gameObject.SetActive(true);
                _labelTotalGrandMasterPoint.text = nowGrandMasterPoint.ToString();
                _labelNextGrandMasterPoint.text = nextGrandMasterPoint.ToString();
            }

            // The labels are ordered by season, so index i lines up with period[i] and
            // masterPoint[i].
            UILabel[] seasonNameLabelList = {_label1stSeasonName, _label2ndSeasonName, _label3rdSeasonName};
            UILabel[] seasonPointLabelList = {_label1stSeasonPoint, _label2ndSeasonPoint, _label3rdSeasonPoint};
            for (int i = 0; i < GRAND_MASTER_SEASON_MAX; i++)
            {
                seasonNameLabelList[i].text = Data.Master.MasterRankingSeasonTextDic[grandMasterData.period[i]];
                // A season whose period id is greater than the current history's period id counts
                // as not yet started and shows a text in place of its points.
                if (myMasterPointHistory.periodId < grandMasterData.period[i])
                {
                    seasonPointLabelList[i].text = systemText.Get("Profile_0033");
                }
                else
                {
                    seasonPointLabelList[i].text = grandMasterData.masterPoint[i].ToString();
                }
            }
        }
    }
}
