/*
 * Runs the two-pick deck-building flow inside a room. It fades out the room panel, creates the
 * class-select and card-select screens from prefabs, and tears them down again. A participant
 * enters through MoveFromRoomToClassSelect, whose coroutine resets and then begins deck creation
 * on the server before building the screens. MoveFromRoomToCardSelect goes straight to card
 * picking for a known class. DeckCreateFlag marks an open flow, and exits (deck complete, either
 * side leaving) pass through the parameterless Destroy, which restores the room panel and the
 * room-id placement.
 */
using TellalinGameSystem.Utility;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
    public class RoomTwoPickUI : MonoBehaviour
    {
        public enum ePlayer
        {
            Mine = 0, Enemy
        }

        /// <summary>
        /// Set when either entry method runs and cleared by Destroy. The exit handlers tear down
        /// only while it is true.
        /// </summary>
        [HideInInspector]
        public bool DeckCreateFlag;

        [SerializeField]protected RoomSingleDeckUI _roomUIClass;
        [SerializeField]protected GameObject _classSelectPrefab;
        [SerializeField]protected GameObject _cardSelectPrefab;
        [SerializeField]protected GameObject _RootObject;
        [SerializeField]protected GameObject _mineAliveCheck;
        [SerializeField]protected GameObject _enemyAliveCheck;
        [SerializeField]private UIButton _twoPickDeckReCreateButton;        
        [HideInInspector]
        public int SelectClassId { get; set; }
        [HideInInspector]
        public int SelectSkinId { get; set; }
        protected RoomClassSelect _classSelectClass;
        protected RoomCardSelect _cardSelectClass;

        [SerializeField]
        protected GameObject _topAnchorObject;
        protected bool _isWatch;
        protected Vector3 _defaultRoomIdPosition;

        /// <summary>
        /// Local position of the room-id badge while it is parented under the top anchor; the
        /// original is saved in _defaultRoomIdPosition.
        /// </summary>
        protected static readonly Vector3 ROOM_ID_POSITION = new Vector3(447f, -256f, 0f);

        protected const float IN_FADE_TIME = 0.5f;
        public bool isCreateObject;

        /// <summary>
        /// Y positions for the alive-check markers: the default row for a single marker, and the
        /// raised row for the second when both are shown.
        /// </summary>
        protected const float ALIVE_CHECK_OBJECT_DEFAULT_Y = -280.0f;
        protected const float ALIVE_CHECK_OBJECT_UP_Y = -213.0f;

        void Start() 
        {
            _twoPickDeckReCreateButton.onClick.Add (new EventDelegate (() => {
                OnClickDeckReCreateButton ();
            }));
        }

        /// <summary>
        /// Handle for InitCoroutine, so StopInit can cancel it if the flow is abandoned while
        /// loading.
        /// </summary>
        Coroutine _initCoroutine;
        IEnumerator InitCoroutine()
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			UIManager.GetInstance().ShowFooterMenu(false);    

            // Each server step completes through a callback that sets this flag, and the coroutine
            // polls it once a frame. Until the callback fires, the loading overlay stays up.
            bool taskSuccesFlag = false;
            PlayerControllerForOwn PlayerOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
            if (PlayerOwn != null)
            {
                PlayerOwn.DeckReset(() =>
                {
                    taskSuccesFlag = true;
                });
                // RoomTwoPickInfo is replaced while DeckReset is still pending, so the new draft
                // starts from fresh info.
                Data.RoomTwoPickInfo = new RoomTwoPickInfo();
                while (taskSuccesFlag == false)
                {
                    yield return null;
                }

                taskSuccesFlag = false;
                // BeginDeckCreate is requested only after DeckReset has answered, which keeps the
                // two server calls in order. Watchers skip both steps.
                PlayerOwn.BeginDeckCreate(() =>
                {
                    taskSuccesFlag = true;
                });
                while (taskSuccesFlag == false)
                {
                    yield return null;
                }
            }
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            SelectClassId = 0;
            SelectSkinId = 0;

            //Twopickに移行するタイミングでデッキ作成数リセット
            if (RoomBase.ConnectController != null)
            {
                RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
                RoomBase.ConnectController.OwnCtrl.NotifyDeckCreateNumber(null);
            }
            CreateGameObject();

            // Waiting IN_FADE_TIME lets the root fade-in started in CreateGameObject finish before
            // the room panel is deactivated and the overlay closed.
            yield return new WaitForSeconds(IN_FADE_TIME);

            _roomUIClass.RoomBasePanel.gameObject.SetActive(false);
            UIManager.GetInstance().closeInSceneCenterLoading(true);
        }

        protected void CreateGameObject()
        {
            isCreateObject = true;

            // A client whose own controller is not a PlayerControllerForOwn is treated as a
            // watcher for the rest of the flow.
            var ownerController = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
            if (ownerController == null)
            {
                _isWatch = true;
            }
            else
            {
                _isWatch = false;
            }

            // The badge is reparented under the top anchor with its world position kept, then
            // placed at ROOM_ID_POSITION. Destroy reverses this with the saved position.
            _defaultRoomIdPosition = _roomUIClass.RoomIDBaseObject.transform.localPosition;
            _roomUIClass.RoomIDBaseObject.transform.SetParent(_topAnchorObject.transform, true);
            _roomUIClass.RoomIDBaseObject.transform.localPosition = ROOM_ID_POSITION;
            // Turning it off and on after the move runs its disable and enable callbacks under the
            // new parent.
            _roomUIClass.RoomIDBaseObject.SetActive(false);
            _roomUIClass.RoomIDBaseObject.SetActive(true);

            // クラス選択
            GameObject classSelectObj = Instantiate(_classSelectPrefab) as GameObject;
            // The RoomClassSelect component is added at runtime to the prefab instance and
            // configured before Init.
            _classSelectClass = classSelectObj.AddComponent<RoomClassSelect>();
            _classSelectClass.transform.parent = this.transform;
            _classSelectClass.transform.localPosition = Vector3.zero;
            _classSelectClass.transform.localScale = Vector3.one;

            _classSelectClass.ParentObject = _roomUIClass.gameObject;
            _classSelectClass.LoadAssetList = _roomUIClass.RoomResourcePathList;
            // Choosing a class calls ClassDecide, which hides class select and starts card select.
            _classSelectClass.DecideAction = ClassDecide;
            _classSelectClass.isWatch = _isWatch;
            _classSelectClass.UIBase = _roomUIClass.UIBase;
            _classSelectClass.Init();
            _roomUIClass.UiCardList.RemoveData();
            // Candidate classes are passed on only when RoomTwoPickInfo already holds them.
            if (Data.RoomTwoPickInfo.candidateClassIds != null)
            {
                _classSelectClass.setClass(Data.RoomTwoPickInfo.candidateClassIds);
            }
            // Caps the card list at 30, the count at which the draft seat's counter turns grey.
            _roomUIClass.UiCardList.SetMaxCardNum(30);


            // カード選択
            GameObject cardSelectObj = Instantiate(_cardSelectPrefab) as GameObject;
            _cardSelectClass = cardSelectObj.AddComponent<RoomCardSelect>();
            _cardSelectClass.transform.parent = this.transform;
            _cardSelectClass.transform.localPosition = Vector3.zero;
            _cardSelectClass.transform.localScale = Vector3.one;
            _cardSelectClass.UiCardList = _roomUIClass.UiCardList;
            _cardSelectClass.UiCardDetail = _roomUIClass.CardDetail;
            // Card select starts hidden; CardSelectInit shows it once a class has been decided.
            _cardSelectClass.gameObject.SetActive(false);
            _cardSelectClass.RoomTwoPickUIClass = this;
            // Watchers get both screens with their buttons and titles disabled, and with the card
            // list and detail hidden.
            if (_isWatch)
            {
                _roomUIClass.UiCardList.SetActive(false);
                _roomUIClass.CardDetail.gameObject.SetActive(false);
                _classSelectClass.IsButtonEnable = false;
                _classSelectClass.TitleObjectEnable(false);
                _cardSelectClass.isWatch = true;
                _cardSelectClass.IsButtonEnable = false;
                _cardSelectClass.IsTitleEnable = false;
            }
            TweenAlpha.Begin(_RootObject, IN_FADE_TIME, 1.0f);

            if (_roomUIClass.StageSelectDialog != null)
            {
                _roomUIClass.StageSelectDialog.Close();
            }
        }
        [SerializeField]
        protected void OnClickTwoPickDeckButton()
        {
            // Plays the decide sound, then starts the same flow as the draft seat's class-select
            // button.
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            MoveFromRoomToClassSelect();
        }
        public void MoveFromRoomToClassSelect()
        {
            // The fade and the flag take effect at once. The selection screens appear only after
            // InitCoroutine has finished its server steps.
            TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 0.0f);
            DeckCreateFlag = true;
            _initCoroutine = StartCoroutine(InitCoroutine());
        }
        /// <summary>
        /// Entry for a class that is already known. It does no server reset and shows no loading
        /// overlay, and the room panel is only faded, not deactivated.
        /// </summary>
        public void MoveFromRoomToCardSelect(int inClassId)
        {
            UIManager.GetInstance().ShowFooterMenu(false);
            TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 0.0f);
            DeckCreateFlag = true;
            CreateGameObject();
            ClassDecide(inClassId);
        }
        public void MoveFromClassToCardSelect()
        {
            _classSelectClass.GotoCardSelect();
        }
        public void NextCardSelect(TwoPickCardSelectBase.PICK_SIDE inPickSide)
        {
            _cardSelectClass.NextCardSelect(inPickSide);
        }
        public bool IsFirstCardDisp()
        {
            return _cardSelectClass.IsFirstCardDisp;
        }
        /// <summary>
        /// Sets the room's deck data again from its own getter, switches the deck button to view
        /// mode, then tears down the draft screens.
        /// </summary>
        public void DeckSelectComplete()
        {
            _roomUIClass.SetDeckData(_roomUIClass.GetDeckData());
            _roomUIClass.SetDeckButton(RoomSingleDeckUI.eButtonMode.TwoPickDeckView);
            Destroy();
        }

        public void OnEnemyExitRoom()
        {
            // Only two-pick rooms react. If the opponent leaves mid-draft, the pending init is
            // cancelled, open dialogs are replaced by a notice and the screens are destroyed. In
            // every two-pick case, the create count drops to 0 and the button returns to create
            // mode.
            if (RoomBase.ConnectController.IsTwoPick)
            {

                if (DeckCreateFlag == true)
                {
                    StopInit();
                    _roomUIClass.CloseAllDialog();
                    _roomUIClass.CreateDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0048"), null);
                    Destroy();
                }
                _roomUIClass.UpdateDeckCreateNumber(0);
                RoomBase.ConnectController.OwnCtrl.Target.DeckCreateNumber = 0;

                _roomUIClass.SetDeckButton(RoomSingleDeckUI.eButtonMode.TwoPickDeckCreate);
                _roomUIClass.CardDetail.gameObject.SetActive(false);
                _roomUIClass.DeckViewClose();
            }
        }

        public void OnMyExitRoom()
        {
            // Our own exit tears down only while a draft is open, hiding the card list and detail
            // before the screens go.
            if (DeckCreateFlag == true)
            {
                StopInit();
                if (_cardSelectClass != null)
                {
                    _cardSelectClass.UiCardList.SetActive(false);
                    if (_cardSelectClass.UiCardDetail != null)
                    {
                        _cardSelectClass.UiCardDetail.gameObject.SetActive(false);
                    }
                }
                Destroy();
            }
        }

        /// <summary>
        /// Takes no parameters, so calls with an argument inside it go to Unity's Object.Destroy.
        /// It undoes CreateGameObject and the room-panel fade.
        /// </summary>
        protected void Destroy()
        {
            isCreateObject = false;
            // The card list and detail are hidden only when class select exists, which means
            // CreateGameObject has run.
            if (_classSelectClass != null)
            {
                _roomUIClass.UiCardList.SetActive(false);
                if (_roomUIClass.CardDetail != null)
                {
                    _roomUIClass.CardDetail.gameObject.SetActive(false);
                }
                Destroy(_classSelectClass.gameObject);
            }

            if (_cardSelectClass != null)
            {
                Destroy(_cardSelectClass.gameObject);
            }

            // Puts the room-id badge back under the room UI at the local position saved in
            // CreateGameObject.
            _roomUIClass.RoomIDBaseObject.transform.SetParent(_roomUIClass.transform, true);
            _roomUIClass.RoomIDBaseObject.transform.localPosition = _defaultRoomIdPosition;
            _roomUIClass.RoomIDBaseObject.SetActive(false);
            _roomUIClass.RoomIDBaseObject.SetActive(true);

            _roomUIClass.RoomBasePanel.gameObject.SetActive(true);
            TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 1.0f);
            TweenAlpha.Begin(_RootObject, IN_FADE_TIME, 0.0f);
			UIManager.GetInstance().ShowFooterMenu(true);

            DeckCreateFlag = false;
            // Clears the handle without stopping the coroutine; callers that may interrupt loading
            // call StopInit first.
            _initCoroutine = null;
            if (RoomBase.ConnectController != null)
            {
                RoomBase.ConnectController.OwnCtrl.SelectDeckClose();
            }
        }

        protected void ClassDecide(int inSelectedClassId)
        {
            SelectClassId = inSelectedClassId;
            // Participants take the skin from the chosen class; watchers take it from the
            // character id the watched player selected in TwoPickInfo.
            if (_isWatch == false)
            {
                SelectSkinId = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(SelectClassId, true).skin_id;
            }
            else
            {
                int id = Data.TwoPickInfo.classInfo.selectedCharacterId;
                SelectSkinId = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByCharaId(id).skin_id;
            }
            CardSelectInit();
        }

		public void CardSelectInit()
		{
			_classSelectClass.gameObject.SetActive(false);

			_cardSelectClass.gameObject.SetActive(true);
			_cardSelectClass.Init();
		}

        /// <summary>
        /// Stacks the two alive-check markers: one marker alone sits at -280, and when both show,
        /// the one just changed moves up to -213. For example, with the enemy marker showing,
        /// showing Mine puts mine at -213 and leaves the enemy marker as it is. Hiding Mine while
        /// the enemy marker shows drops the enemy marker to -280.
        /// </summary>
        public void SetAliveCheck(RoomTwoPickUI.ePlayer inPlayer, bool inDisp)
        {
            if(inPlayer == ePlayer.Mine)
            {
                _mineAliveCheck.SetActive(inDisp);    
                if(_enemyAliveCheck.activeSelf == false)
                {
                    _mineAliveCheck.transform.localPosition = new Vector3(0.0f, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0.0f);
                }
                else
                {
                    if(inDisp == false)
                    {
                        _enemyAliveCheck.transform.localPosition = new Vector3(0.0f, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0.0f);
                    }
                    _mineAliveCheck.transform.localPosition = new Vector3(0.0f, ALIVE_CHECK_OBJECT_UP_Y, 0.0f);
                }
            }
            else
            {
                _enemyAliveCheck.SetActive(inDisp);    
                if(_mineAliveCheck.activeSelf == false)
                {
                    _enemyAliveCheck.transform.localPosition = new Vector3(0.0f, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0.0f);
                }
                else
                {
                    if(inDisp == false)
                    {
                        _mineAliveCheck.transform.localPosition = new Vector3(0.0f, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0.0f);
                    }
                    _enemyAliveCheck.transform.localPosition = new Vector3(0.0f, ALIVE_CHECK_OBJECT_UP_Y, 0.0f);
                }
            }
        }

        public void EmitDeckCreateNumber(int inNumber)
        {
            _roomUIClass.EmitDeckCreateNumber(inNumber);
        }

        public void Set2PickWatchDeckButton(bool inDisp)
        {
            _roomUIClass.Set2PickWatchDeckButton(inDisp);
            // Hiding the watch-deck button also hides the card list and detail.
            if(inDisp == false)
            {
                _roomUIClass.UiCardList.SetActive(false);
                _roomUIClass.CardDetail.gameObject.SetActive(false);
            }
        }

        public void CardLoad(List<int> inCardList, bool isUiCardSet)
        {
			// The card-select coroutine runs on this object, so it stops if this object is
			// disabled or destroyed. It needs _cardSelectClass from CreateGameObject.
			StartCoroutine(_cardSelectClass.CardLoad(inCardList, isUiCardSet));
        }

		private void StopInit()
		{
			// Acts only while InitCoroutine is still running: it stops the coroutine and closes
			// the loading overlay the coroutine opened.
			if (_initCoroutine != null) 
			{
                StopCoroutine (_initCoroutine);
                _initCoroutine = null;
                UIManager.GetInstance ().closeInSceneCenterLoading (true);
            }
		}

        private void OnClickDeckReCreateButton() 
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// Same confirmation dialog as the draft seat's re-create button.
			_roomUIClass.DeckCreateCheckDialog ();
		}

    }
}
