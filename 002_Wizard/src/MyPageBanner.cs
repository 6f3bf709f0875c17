/*
 * Builds a looping carousel of my-page banners from the loaded banner data and gives each banner a
 * click action chosen by its Click string. CreateMyPageBanner starts CreateBannerImage, which
 * loads every banner texture as one asset group, spawns one item per banner under the wrap
 * container and adds pager markers. Update does nothing until that coroutine sets _isCreateEnd.
 * After that it moves to the next or previous banner on a five-second timer, on a swipe of more
 * than 30 pixels, or while a side button is held, and each move goes through SlideStartSetting.
 * _isAnimation and _isCanSlide block a new move until the current centering reports that it has
 * finished. OnDestroy releases the loaded texture group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Wizard;


using Cute;


public class MyPageBanner : MonoBehaviour {

	/// <summary>
	/// One banner entry. Its fields are read by _OnInitializeItem: ImageName selects the texture,
	/// Click selects the action and Status gives that action's parameter.
	/// </summary>
	public struct BannerInfo {
		public string ImageName;
		public string Click;
		public string Status;
	}
	
	protected enum Csv {
		ImageName,
		Click,
		Status
	}

	protected enum MoveSide {
		Left,
		Right
	}
	
	private const int SLIDE_LIMIT_VALUE = 30;
	private const string PAGER_OFF_SPRITE_NAME = "carousel_marker_off";
	private const string PAGER_ON_SPRITE_NAME = "carousel_marker_on";
	private const string CSV_NAME = "banner";
	
	/// <summary>
	/// NGUI depth given to each banner texture.
	/// </summary>
	private const int BANNER_IMAGE_DEPTH = 5;
	/// <summary>
	/// Seconds without a slide before the carousel advances to the right on its own.
	/// </summary>
	private const float AUTO_SCROLL_TIME = 5.0f;

	[SerializeField] protected UICenterOnChild _uiCenterOnChild = null;
	[SerializeField] protected GameObject _bannerImagePrefab = null;
	[SerializeField] protected GameObject _pagerPrefab = null;
	[SerializeField] protected UIWrapContent _uiWrapContent = null;
	[SerializeField] protected GameObject _pagerBaseObject = null;
	[SerializeField] protected GameObject _buttonBase = null;
	[SerializeField] protected GameObject _buttonLeftObject = null;
	[SerializeField] protected GameObject _buttonRightObject = null;


	/// <summary>
	/// Set as soon as creation starts, so a repeated CreateMyPageBanner call does nothing.
	/// </summary>
	protected bool _isCreate = false;
	/// <summary>
	/// Set only at the end of CreateBannerImage. Update and SetActive wait for it.
	/// </summary>
	protected bool _isCreateEnd = false;
	/// <summary>
	/// True from SlideStartSetting until _OnFinishedCenterChild. While it is set, slideMoveUpdate
	/// leaves _isCanSlide false, so slides cannot pile up.
	/// </summary>
	protected bool _isAnimation = false;
	protected bool _isCanSlide = false;
	protected bool _isClickStart = false;
	/// <summary>
	/// Screen position where the current press started. Swipes are measured against it.
	/// </summary>
	protected Vector3 _touchPoint = default(Vector3);
	protected List<BannerInfo> _bannerList = null;
	/// <summary>
	/// Index of the banner now centered. It is also the name of its child object and the index of
	/// its pager marker.
	/// </summary>
	protected int _bannerNo = 0;
	protected List<string> _loadAssetList = null;
	protected List<UISprite> _pagerSpriteList = null;
	protected float _updateTimer = 0;
	protected GameObject _centerObject = null;
	protected bool _isLeftButtonPressed = false;
	protected bool _isRightButtonPressed = false;
	
	/// <summary>
	/// Visibility asked for through SetActive. It is kept until creation finishes and applied then.
	/// </summary>
	protected bool _isActive = true;
	
	/// <summary>
	/// While this is true, Show and Hide do nothing.
	/// </summary>
	public bool _isFirstTips {private get; set;}
	
	void Start() {
		_loadAssetList = new List<string>();
		UIEventListener.Get(_buttonLeftObject).onPress = LeftButtonOnPress;
		UIEventListener.Get(_buttonRightObject).onPress = RightButtonOnPress;
		
		// The banner stays hidden until CreateBannerImage or SetActive turns it on.
		gameObject.SetActive(false);
	}

	public void Show() {
		if (_isFirstTips) {
			return;
		}
		
		gameObject.SetActive(true);
	}

	public void Hide() {
		if (_isFirstTips) {
			return;
		}
		
		gameObject.SetActive(false);
	}

	void Update() {
		// Input handling first lets slideMoveUpdate re-enable sliding when no animation is
		// running. The order in Update matters because both the timer and the buttons check
		// _isCanSlide.
		if (_isCreateEnd) {
			slideMoveUpdate();

			// The timer runs only while sliding is allowed, with more than one banner, and
			// SlideStartSetting resets it. Holding a side button repeats the slide each time
			// centering finishes, because the press handlers clear _isAnimation and the flag stays
			// set.
			if (_bannerList.Count > 1 && _isCanSlide) {
				_updateTimer += Time.deltaTime;
				if (_updateTimer >= AUTO_SCROLL_TIME) {
					SlideStartSetting(MoveSide.Right);
				}
			}
			
			if (_isCanSlide) {
				if (_isLeftButtonPressed) {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
					SlideStartSetting(MoveSide.Left);
				}
				else if (_isRightButtonPressed) {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
					SlideStartSetting(MoveSide.Right);
				}
			}
		}
	}

	public void CreateMyPageBanner() {
		if (!_isCreate) {
			// The coroutine runs on the UIManager, so it keeps going even while this object is
			// inactive.
			UIManager.GetInstance().StartCoroutine(CreateBannerImage());
			_isCreate = true;
		}
	}

	protected IEnumerator CreateBannerImage() {
		_loadAssetList = new List<string>();
		// Works on a copy of the loaded banner list. With no banners the object hides and
		// _isCreateEnd is never set.
		_bannerList = new List<BannerInfo>(Data.Load.data._bannerList);

		if (_bannerList.Count == 0) {
			gameObject.SetActive(false);
			yield break;
		}

		gameObject.SetActive(true);
		
		List<string> loadImagePath = new List<string>();
		for (int i = 0; i < _bannerList.Count; i++) {
			loadImagePath.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(_bannerList[i].ImageName, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad));
		}
		// Waits until every texture path is loaded, then records the paths so OnDestroy can
		// release them.
		yield return UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadImagePath));
		_loadAssetList.AddRange(loadImagePath);
		
		for (int i = 0; i < _bannerList.Count; i++) {
			
			GameObject bannerObject = Instantiate(_bannerImagePrefab) as GameObject;
			bannerObject.transform.SetParent(_uiWrapContent.transform);
			bannerObject.transform.localScale = Vector3.one;
			bannerObject.transform.localPosition = Vector3.zero;
		}
	
		// _OnInitializeItem renames each item to its wrap index. The FindChild lookups by number
		// below depend on that naming.
		_uiWrapContent.onInitializeItem = _OnInitializeItem;
		_uiWrapContent.SortBasedOnScrollMovement();

		_uiCenterOnChild.onFinished = _OnFinishedCenterChild;
		
		if (_bannerList.Count > 1) {
			// Moves the last banner one item width to the left of the first, so sliding left from
			// banner 0 brings the last banner in from that side.
			GameObject firstObject = _uiWrapContent.transform.FindChild("0").gameObject;
			GameObject lastObject = _uiWrapContent.transform.FindChild((_bannerList.Count - 1).ToString()).gameObject;
			lastObject.transform.localPosition = new Vector3(firstObject.transform.localPosition.x - _uiWrapContent.itemSize, firstObject.transform.localPosition.y, firstObject.transform.localPosition.z);

			_pagerSpriteList = new List<UISprite>();
			for (int i = 0; i < _bannerList.Count; i++) {
				GameObject pagerObject = Instantiate(_pagerPrefab) as GameObject;
				pagerObject.transform.SetParent(_pagerBaseObject.transform);
				pagerObject.transform.localScale = Vector3.one;
				pagerObject.transform.localPosition = Vector3.zero;
				pagerObject.name = i.ToString();
				_pagerSpriteList.Add(pagerObject.GetComponent<UISprite>());
			}
			
			_PagerUpDate();
			
			UIGrid grid = _pagerBaseObject.GetComponent<UIGrid>();
			grid.enabled = true;
			// Shifts the grid left by half the span of the markers so they stay centered on the
			// original x. For example, 4 markers with cellWidth 20 shift the grid by 30.
			float gridX = grid.transform.localPosition.x - (grid.cellWidth * (_bannerList.Count - 1)) / 2;
			grid.transform.localPosition = new Vector3(gridX, grid.transform.localPosition.y, grid.transform.localPosition.z);
		}
		else {
			// A single banner gets no pager, and its arrow buttons are hidden.
			_buttonBase.SetActive(false);
		}
		
		_centerObject = _uiWrapContent.transform.FindChild(_bannerNo.ToString()).gameObject;
		_isCreateEnd = true;
		if (_bannerList.Count > 0) {
			SetActive(_isActive);
		}
	}

	/// <summary>
	/// Stores the requested visibility. Once creation has finished, it applies the value, except
	/// with an empty banner list, which forces the object hidden.
	/// </summary>
	public void SetActive(bool inActive) {
		_isActive = inActive;
		
		if (_isCreateEnd) {
			if (_bannerList.Count == 0) {
				gameObject.SetActive(false);
				_isActive = false;
				return;
			}
			else {
				gameObject.SetActive(inActive);
				_isActive = inActive;
			}
		}
		else {
			_isActive = inActive;
		}
	}

	/// <summary>
	/// Acts only on a press that began with the mouse button down this frame. It arms swipe
	/// detection relative to the press point and starts the scale-on-press effect.
	/// </summary>
	protected void BannerOnPress(GameObject inObject, bool inState) {
		if (inState && Input.GetMouseButtonDown(0)) {
			_touchPoint = Input.mousePosition;
			_isClickStart = true;
			_isCanSlide = true;
			StartCoroutine(BannerPressAnimation(inObject));
		}
	}
	
	/// <summary>
	/// A swipe counts only while the button is still held after a press on a banner. Dragging left
	/// moves to the next banner (Right) and dragging right moves to the previous one.
	/// </summary>
	private void slideMoveUpdate() {
		if (!_isAnimation) {
			_isCanSlide = true;
		}
		
		if (_isClickStart && Input.GetMouseButton(0) && _isCanSlide) {
			if (Input.mousePosition.x < _touchPoint.x - SLIDE_LIMIT_VALUE) {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
				SlideStartSetting(MoveSide.Right);
			}
			else if (Input.mousePosition.x > _touchPoint.x + SLIDE_LIMIT_VALUE) {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
				SlideStartSetting(MoveSide.Left);
			}
		}
	}
	
	/// <summary>
	/// Both side buttons also clear _isAnimation, so a press is not blocked by a centering that has
	/// not reported its finish.
	/// </summary>
	protected void LeftButtonOnPress(GameObject inObject, bool isPressed) {
		_isLeftButtonPressed = isPressed;
		
		_OnFinishedCenterChild();
	}

	protected void RightButtonOnPress(GameObject inObject, bool isPressed) {
		_isRightButtonPressed = isPressed;
		
		_OnFinishedCenterChild();
	}

	/// <summary>
	/// Clears press state and resets the auto-scroll timer. Then it steps _bannerNo with
	/// wrap-around, centers that child and refreshes the pager. With 3 banners, Left from 0 gives 2
	/// and Right from 2 gives (2+1)%3 = 0.
	/// </summary>
	protected void SlideStartSetting(MoveSide inMoveSide) {
		_isAnimation = true;
		_isCanSlide = false;
		_isClickStart = false;
		_touchPoint = Input.mousePosition;
		_updateTimer = 0;

		switch (inMoveSide) {
			case MoveSide.Left:
				_bannerNo = _bannerNo - 1 < 0 ? _bannerList.Count - 1 : _bannerNo - 1;
				break;
			case MoveSide.Right:
				_bannerNo = (_bannerNo + 1) % (_bannerList.Count);
				break;
		}
		
		// With only two items the wrap container cannot keep a neighbour on both sides. The target
		// is therefore moved one item width to the side it should come in from, next to the
		// current center, before centering on it.
		if (_bannerList.Count == 2) {
			GameObject moveObject = _uiWrapContent.transform.FindChild(_bannerNo.ToString()).gameObject;
			Vector3 moveObjectPosition = _centerObject.transform.localPosition;
			// 左方向キー
			if (inMoveSide == MoveSide.Left) {
				moveObjectPosition.x = moveObjectPosition.x - _uiWrapContent.itemSize; 
				moveObject.transform.localPosition = moveObjectPosition;
			}
				// 右方向キー
			else {
				moveObjectPosition.x = moveObjectPosition.x + _uiWrapContent.itemSize;
				moveObject.transform.localPosition = moveObjectPosition;
			}
		}
		
		_centerObject = _uiWrapContent.transform.FindChild(_bannerNo.ToString()).gameObject;
		_uiCenterOnChild.CenterOn(_centerObject.transform);
		_PagerUpDate();
	}

	/// <summary>
	/// Called by the wrap container for each item. It names the item by wrapIndex and uses that
	/// same index to choose its banner data, texture and click action. The click closures capture
	/// no, so each item keeps reading its own entry.
	/// </summary>
	protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		int no = wrapIndex;
		go.name = no.ToString();

		UITexture uiTexture = go.GetComponent<UITexture>();
		uiTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(_bannerList[no].ImageName, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad, true), true);
		uiTexture.depth = BANNER_IMAGE_DEPTH;

		UIEventListener.Get(go).onPress = BannerOnPress;
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();

		switch (_bannerList[no].Click) {
			case "card_pack":
				UIEventListener.Get(go).onClick = (gameobject) => {
					param.OnFinishChangeView = () => {UIManager.GetInstance()._Footer.UpdateCurrentIndex(5);};
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gacha, param);
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

					// An empty Status records nothing. Any other value is parsed as an integer and
					// stored as the last chosen pack.
					if (_bannerList[no].Status != string.Empty) {
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, int.Parse(_bannerList[no].Status));
					}
				};
				break;
			case "deck_pack":
				UIEventListener.Get(go).onClick = (gameobject) => {
					param.OnFinishChangeView = () => {UIManager.GetInstance()._Footer.UpdateCurrentIndex(5);};
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BuildDeckPurchasePage, param);
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

					if (_bannerList[no].Status != string.Empty) {
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID, int.Parse(_bannerList[no].Status));
					}
				};
				break;
			case "sleeve":
				UIEventListener.Get(go).onClick = (gameobject) => {
					param.OnFinishChangeView = () => {UIManager.GetInstance()._Footer.UpdateCurrentIndex(5);};
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CardSleevePurchasePage, param);
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

					if (_bannerList[no].Status != string.Empty) {
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID, int.Parse(_bannerList[no].Status));
					}
				};
				break;
			case "leader_skin":
				UIEventListener.Get(go).onClick = (gameobject) => {
					param.OnFinishChangeView = () => {UIManager.GetInstance()._Footer.UpdateCurrentIndex(5);};
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSkinPurchasePage, param);
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

					if (_bannerList[no].Status != string.Empty) {
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_SKIN_SERIES_ID, int.Parse(_bannerList[no].Status));
					}
				};
				break;
			case "2pick":
				UIEventListener.Get(go).onClick = (gameobject) => {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					UIManager.GetInstance().GoTo2Pick(() => {UIManager.GetInstance()._Footer.UpdateCurrentIndex(3);});
				};
				break;
			case "mission":
				UIEventListener.Get(go).onClick = (gameobject) => {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					if (_bannerList[no].Status != string.Empty) {
						// Status "0", "1" or "2" selects the Mission scene. Any other value leaves
						// Mission.scene unchanged. Mission info is then fetched before the scene
						// opens.
						switch (_bannerList[no].Status) {
							case "0":
								Mission.scene = 0;
								break;
							case "1":
								Mission.scene = 1;
								break;
							case "2":
								Mission.scene = 2;
								break;
						}
					}
					MissionInfoTask task = GameMgr.GetIns().GetMissionInfoTask();
					task.SetParameter();
					StartCoroutine(NetworkManager.Connect(task, _OpenMission));
				};
				break;
				
			case "story_leader_select":
				UIEventListener.Get(go).onClick = (gameobject) => {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					ClassSelectionPage.Mode = ClassSelectionPage.eMode.StorySelect;
					GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.QUEST;
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage, null);
				};
				break;
				
			case "dialog":
				UIEventListener.Get(go).onClick = (gameobject) => {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					// Stops the current press from turning into a swipe while the dialog opens.
					_isClickStart = false;
					// 投票データ取得を行う
					VoteDataTask voteDataTask = new VoteDataTask();
					// Status is parsed as the vote id. The vote data is fetched first, and the
					// dialog is built in the callback.
					int voteId = int.Parse(_bannerList[no].Status);
					voteDataTask.SetParameter(voteId);
					StartCoroutine(NetworkManager.Connect(voteDataTask, (r) => {
						var dialog = UIManager.GetInstance().CreateDialogClose(true);
						dialog.SetSize(DialogBase.Size.M);
						dialog.SetTitleLabel(Data.VoteInfo.title_text);
						dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
						dialog.SetFadeButtonEnabled(true);

						// After a vote, the dialog shows only the after-vote text with the vote
						// name filled in. Otherwise it shows a panel with one selectable button
						// per vote target.
						if (Data.VoteInfo.is_vote) {
							dialog.SetText(string.Format(Data.VoteInfo.after_content_text, Data.VoteInfo.vote_name), false);
						}
						else {
							// 投票パネル
							GameMgr.GetIns().GetPrefabMgrIns().Load("UI/layoutParts/Dialog/DialogWinnerPost");
							GameObject prefab = GameMgr.GetIns().GetPrefabMgrIns().Get("UI/layoutParts/Dialog/DialogWinnerPost");
							// The second object in the prefab's list is used as the template for
							// each candidate button.
							GameObject postPrefab = prefab.GetComponent<NguiObjs>().objs[1];

							// Runs after a vote is sent: it closes the vote dialog and opens a
							// small confirmation dialog.
							var OnFinishPost = new System.Action(() => {
								dialog.Close();
								DialogBase finishDialog = UIManager.GetInstance().CreateDialogClose(false);
								finishDialog.SetSize(DialogBase.Size.S);
								finishDialog.SetPanelDepth(0);
								finishDialog.SetTitleLabel(Data.VoteInfo.title_text);
								finishDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
								finishDialog.SetFadeButtonEnabled(true);
								finishDialog.SetText(Data.SystemText.Get("Dia_Vote_002"), false);
								});

							var panelObject = NGUITools.AddChild(dialog.gameObject, prefab);
							var panelPrefab = panelObject.GetComponent<NguiObjs>();
							
							GameObject scrollViewObject = panelPrefab.objs[0];
							
							panelPrefab.labels[0].text = Data.VoteInfo.before_content_text;
							
							// 候補一覧の作成
							foreach (var elem in Data.VoteInfo.vote_target_list) {
								GameObject postButton = GameObject.Instantiate(postPrefab) as GameObject;
								NguiObjs postObjs = postButton.GetComponent<NguiObjs>();
								
								postButton.transform.parent = scrollViewObject.transform;
								postButton.transform.localScale = postPrefab.transform.localScale;
								
								// The button is named with the target key. OnSelectPost parses
								// that name back to get the target id.
								postButton.name = elem.Key.ToString();
								postObjs.labels[0].text = elem.Value;

								postButton.gameObject.SetActive(true);
								postObjs.buttons[0].onClick.Add(new EventDelegate(() => {OnSelectPost(voteId, postButton, OnFinishPost);}));
							}

							scrollViewObject.GetComponent<UIScrollView>().ResetPosition();
						}
					}));
				};
				break;
		}
	}

	// 投票ボタン選択時の処理
	private void OnSelectPost(int voteId, GameObject cardObject, System.Action callback) {
		// Reads the target id from the button name and asks for confirmation with the target's
		// text. The vote request is sent only when the dialog's button is pushed, and the callback
		// runs once the request returns.
		int voteTargetId = int.Parse(cardObject.name);

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetTitleLabel(Data.VoteInfo.title_text);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetFadeButtonEnabled(true);
		dialog.SetPanelDepth(2000);

		dialog.SetText(string.Format(Data.SystemText.Get("Dia_Vote_001"), Data.VoteInfo.vote_target_list[voteTargetId]), false);

		dialog.onPushButton1 = () => {
			// 投票を行う
			VoteTask voteTask = new VoteTask();
			voteTask.SetParameter(voteId, voteTargetId);
			StartCoroutine(NetworkManager.Connect(voteTask, (r) => {callback.Call();}));
		};
	}
	
	/// <summary>
	/// Opens the Mission scene and passes it the result code of the mission info request.
	/// </summary>
	protected void _OpenMission(NetworkTask.ResultCode error) {
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mission, null);
		Mission.UpdateMissions(error);
	}

	/// <summary>
	/// Set as the centering finished callback, and also called by the side buttons. Clearing the
	/// flag lets slideMoveUpdate allow the next slide.
	/// </summary>
	protected void _OnFinishedCenterChild() {
		_isAnimation = false;
	}

	/// <summary>
	/// Turns on only the marker at _bannerNo. Markers exist only when there is more than one
	/// banner, hence the count check.
	/// </summary>
	protected void _PagerUpDate() {
		if (_bannerList.Count > 1) {
			for (int i = 0; i < _bannerList.Count; i++) {
				if (i == _bannerNo) {
					_pagerSpriteList[i].spriteName = PAGER_ON_SPRITE_NAME;
				}
				else {
					_pagerSpriteList[i].spriteName = PAGER_OFF_SPRITE_NAME;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing if the item has no TweenScale. Otherwise it plays the tween forward, waits
	/// until the mouse button is released, then plays it in reverse.
	/// </summary>
	private IEnumerator BannerPressAnimation(GameObject inTweenObject) {
		TweenScale tweenScaleComponent = inTweenObject.GetComponent<TweenScale>();
		if (!tweenScaleComponent) {
			yield break;
		}

		tweenScaleComponent.PlayForward();
		
		while (Input.GetMouseButton(0)) {
			yield return null;
		}
		
		tweenScaleComponent.PlayReverse();
	}
	
	protected void OnDisable() {
		// Drops a press still in progress, so a swipe does not carry over after the object is
		// shown again.
		_isClickStart = false;
	}
	
	protected void OnDestroy() {
		if (_loadAssetList.Count != 0) {
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadAssetList);
		}
	}
}
