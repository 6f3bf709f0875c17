/*
 * Drives the title screen. onFirstStart sets the labels, music and user ID, creates the GameSetup
 * shared by the handlers, and wires the start, menu and transfer buttons, each of which returns
 * early while that setup is running. Start and transfer both go through cuteCertification, which
 * logs in and waits for the game start check before running its callback. Start then checks
 * agreement state, may offer an account-link dialog, updates the region and finally runs
 * GameSetup.StartSetup. ClearCache is reached from the menu's confirm dialog; it wipes caches and
 * logs, then after a delay reloads fonts and assets and replaces GameSetup.
 */
using Cute;
using Tellalin.Extensions;
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Wizard;
using Wizard.Battle.Recovery;
using Wizard.Title;

public class TitleUI : UIBase
{
	[SerializeField]
	private GameObject 	BtnTouchStart;

  [SerializeField]
  private UILabel VersionIDLabel;

	[SerializeField]
	private UILabel UserIDLabel;

	[SerializeField]
	private UIButton ButtonMenu;

	[SerializeField]
	private UIButton ButtonTransfer;

	[SerializeField]
	private UILabel ButtonTransferLabel;

  [SerializeField]
  private UILabel ButtonMenuLabel;

	[SerializeField]
	private GameObject ButtonMenuObject;

	[SerializeField]
	private NguiObjs LoginInput;

  [SerializeField]
  private UILabel _tapLabel;

  [SerializeField]
  private GameObject _ratingRoot;

  [SerializeField]
  private UIPanel _ratingDisplayRootPanel;

  private DialogBase dia;

	/// <summary>
	/// Set when the first CheckAgreementTask completes, so later start taps on this screen skip
	/// that request and go straight on.
	/// </summary>
	private bool _isGotAgreementState = false;

	/// <summary>
	/// Created in onFirstStart and replaced after a cache clear; its IsRunning flag gates every
	/// button handler and startGameSetup.
	/// </summary>
	private GameSetup m_gameSetup;

	public TitleUI()
	{
	}

	public override void onFirstStart()
	{
		VideoHostingUtil.AutoPausePublishing(true);
		VideoHostingUtil.AutoStopRecording(true);
		Toolbox.SceneManager.SceneChangeParameter.KeepAssets = false;


    VersionIDLabel.text = "Ver." + DeviceManager.GetAppVersionName();

		// A positive viewer ID means an account already exists. Otherwise any battle recovery file
		// is deleted and the ID label is left blank.
		if(Certification.ViewerId > 0)
		{
			// Thousands separators become spaces: under a comma-separating culture, viewer ID
			// 1234567 formats as "ID: 1,234,567", then "ID: 1 234 567", before the hiding helper
			// gets it.
			UserIDLabel.text = VideoHostingUtil.GetUserIDHidden(string.Format("ID: {0:#,0}", Certification.ViewerId).Replace( "," , " "));
		}
		else
		{
			RecoveryRecordManagerBase.DeleteRecoveryFile();
			UserIDLabel.text = string.Empty;
		}

    SystemText text = Data.SystemText;
    ButtonMenuLabel.text	= text.Get( "Title_0006" );
    ButtonTransferLabel.text = text.Get("Account_0001");
    _tapLabel.text = text.Get("System_0048");

    base.onFirstStart();

		GameMgr.GetIns().GetSoundMgrIns().PlayBGM(Bgm.BGM_TYPE.TITLE, 0.000000F);
		GameMgr.GetIns().GetGameObjMgrIns().GetUIContainer().SetActive(false);

		AssetManager.AddUnloadAssetGroupName("card_foil");

		m_gameSetup = new GameSetup(this);

		// The click handlers are attached only when at most one process with this name is running;
		// otherwise these three buttons get no handlers from here.
		if (Process.GetProcessesByName ("Shadowverse").Length <= 1) {

			// ボタン
			UIEventListener.Get(BtnTouchStart.gameObject).onClick = OnClickStartButton;
			UIEventListener.Get( ButtonMenu.gameObject ).onClick = OnClickMenuButton;
			UIEventListener.Get( ButtonTransfer.gameObject ).onClick = OnClickTransferButton;
		}

		UIManager.GetInstance().CreatFadeOpen(null);

    // ユーザーレビュー演出
    if (Cute.CustomPreference.GetLanguage() == Global.LANG_TYPE.Kor.ToString())
    {
      _ratingRoot.SetActive(true);
      _ratingDisplayRootPanel.alpha = 0.0F;
      StartCoroutine(RatingFade());
    }
    else
    {
      _ratingRoot.SetActive(false);
    }
  }

  /// <summary>
  /// Fades the rating panel in over 0.3 s, holds for about 3 s by summing frame deltas, then fades
  /// the rating root out over 0.3 s and deactivates it when that tween finishes.
  /// </summary>
  private IEnumerator RatingFade()
  {
    float time = 0.0F;
    bool isFadeInEnd = false;
    UITweenAlpha tweenAlpha = NGUITools.AddMissingComponent<UITweenAlpha>(_ratingDisplayRootPanel.gameObject);
    // When no curve is set, a linear 0-to-1 ramp clamped at both ends is used, so alpha stops
    // exactly at the target value.
    if (tweenAlpha._curve == null)
    {
      tweenAlpha._curve = AnimationCurve.Linear(0, 0, 1, 1);
      tweenAlpha._curve.postWrapMode = WrapMode.Clamp;
      tweenAlpha._curve.preWrapMode = WrapMode.Clamp;
    }
    tweenAlpha._from = 0;
    tweenAlpha._to = 1;
    tweenAlpha._endTime = 0.3F;
    tweenAlpha._delayTime = 0;
    tweenAlpha._finishCallBack = (UITweenAlpha ta) =>
    {
      isFadeInEnd = true;
    };
    tweenAlpha.PlayForward();
    // Waits on the tween's finish callback rather than on a timer.
    while (!isFadeInEnd)
    {
      yield return null;
    }
    while (true)
    {
      time = time + UnityEngine.Time.deltaTime;
      if (time > 3.0F)
      {
        break;
      }
      yield return null;
    }
    // The fade-out targets the root object, not the panel used by the fade-in, so a separate tween
    // component is added or reused there.
    tweenAlpha = NGUITools.AddMissingComponent<UITweenAlpha>(_ratingRoot.gameObject);
    if (tweenAlpha._curve == null)
    {
      tweenAlpha._curve = AnimationCurve.Linear(0, 0, 1, 1);
      tweenAlpha._curve.postWrapMode = WrapMode.Clamp;
      tweenAlpha._curve.preWrapMode = WrapMode.Clamp;
    }
    tweenAlpha._from = 1;
    tweenAlpha._to = 0;
    tweenAlpha._endTime = 0.3F;
    tweenAlpha._delayTime = 0;
    tweenAlpha._finishCallBack = (UITweenAlpha ta) =>
    {
      _ratingRoot.gameObject.SetActive(false);
    };
    tweenAlpha.PlayForward();
  }

  private void OnClickStartButton(GameObject g)
  {
    if (m_gameSetup.IsRunning)
    {
      return;
    }
    StartCoroutine(cuteCertification(GetAgreementState));
  }

  private void OnClickMenuButton(GameObject g)
  {
		if ( m_gameSetup.IsRunning == true )
		{
			return;
		}

    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
    ShowMenu();
  }

  private void OnClickTransferButton(GameObject g)
  {
		if (m_gameSetup.IsRunning == true)
		{
			return;
		}

		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		StartCoroutine(cuteCertification(ShowTransferMenu));
	}

  /// <summary>
  /// Logs in, polls each frame until BootNetwork reports the game start check done, fetches the
  /// language and rebuilds the resource path. Only after all of this does it run the callback,
  /// which may be null.
  /// </summary>
  private IEnumerator cuteCertification(Action callback)
  {
    yield return StartCoroutine(NetworkManager._certification.Login());
    while (!BootNetwork.IsDoneGameStartCheck)
    {
      yield return 0;
    }
    yield return StartCoroutine(NetworkManager._certification.GetLanguage());
    CustomPreference.createResourcePath();
    if (callback != null)
    {
      callback();
    }
  }

	private void GetAgreementState()
	{
		Action nextProcess = () =>
		{
			this.attendSetLanguage();
		};

		if(_isGotAgreementState == false)
		{
			StartCoroutine( NetworkManager.Connect( new CheckAgreementTask(), ( _ ) =>
			{
				_isGotAgreementState = true;

				nextProcess();
			} ) );
		}
		else
		{
			nextProcess();
		}
	}

	private void attendSetLanguage()
	{
		attendSocialAccountDataTrans();
		return;
	}

	private void attendSocialAccountDataTrans()
	{
		// The account-link prompt appears only when social data transfer is unset with the
		// tutorial cleared, and neither the terms nor the privacy agreement is in the Reset state.
		// The prompt's gray button falls back to startGameSetup.
		if (GameStartCheckTask.IsSocialAccountDataTransNotSetAndTutorialClear &&
			PlayerStaticData._tosAgreementState != PlayerStaticData.AgreementState.Reset &&
			PlayerStaticData._privacyPolicyAgreementState != PlayerStaticData.AgreementState.Reset)
		{
			ShowAccountConnectWindow();
		}
		else
		{
			startGameSetup();
		}
	}

	private void startGameSetup()
	{

		// The ID label is refreshed here, after the login in cuteCertification and before setup
		// starts.
		UserIDLabel.text = VideoHostingUtil.GetUserIDHidden(string.Format("ID: {0:#,0}", Certification.ViewerId).Replace( "," , " "));

		if (m_gameSetup.IsRunning) 
		{
			return;
		}
		StartUpDateRegion();
	}

	/// <summary>
	/// リージョン情報をアップデートする
	/// </summary>
	private void StartUpDateRegion()
	{
		// Setup starts only from the updater's callback. That callback runs at once when no region
		// change is needed, or after the region request succeeds.
		UserRegionUpdater regionUpdater = new UserRegionUpdater();
		regionUpdater.UpDateRegion(() => {
			StartCoroutine( m_gameSetup.StartSetup());
		});
	}

	private void ShowMenu()
	{
		// A new menu instance is created on each open and placed inside the dialog. Pointing its
		// ParentObject at this object lets the menu's cache-clear confirm call ClearCache here.
		GameObject obj = GameObject.Instantiate(ButtonMenuObject) as GameObject;
		TitleMenu ButtonMenu = obj.GetComponent<TitleMenu>();

		SystemText text = Data.SystemText;
		dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetTitleLabel(text.Get("Title_0006"));
		dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		dia.SetObj(obj);
		dia.SetPanelDepth(1);

		ButtonMenu.ParentObject = this.gameObject;
	}

	private void ShowTransferMenu()
	{
		UserIDLabel.text = VideoHostingUtil.GetUserIDHidden(string.Format("ID: {0:#,0}", Certification.ViewerId).Replace( "," , " "));

		SystemText text = Data.SystemText;
		dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetSize( DialogBase.Size.M );
		dia.SetTitleLabel(text.Get("Account_0001"));
		dia.SetText(text.Get("OtherTop_0020"), false);
		dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dia.SetButtonText(text.Get("Account_0089"));
		dia.SetButtonDelegate
		(
			new EventDelegate(() =>
			{
				UIManager.GetInstance().createAccount(AccountBase.DisplayType.TITLE, AccountBase.TransitionOriginalScreen.TITLE);
			})
		);
	}

	/// <summary>
	/// Closes the menu dialog that ShowMenu stored in dia, then shows a loading overlay that
	/// StartCleanCache closes at its end.
	/// </summary>
	public void ClearCache()
	{
		dia.CloseWithoutSelect();
		UIManager.GetInstance().createInSceneLoading(false, false);

		//ブラウザのキャッシュ削除
		WebViewManager.getInstance().CacheClear();
		// The coroutine first waits one second, so the recovery, log and WWW cache clears below
		// run before the font and asset reset.
		StartCoroutine(StartCleanCache());
    
		RecoveryRecordManagerBase.DeleteRecoveryFile();

		LocalLog.ClearAllLog();

		NativePluginWrapper.ClearWWWCache();

		LocalLog.ClearTraceLog();
		TaskManager.GetInstance().ClearLastLogKey();
  }

	/// <summary>
	/// After the one-second wait, resets fonts, refreshes every UILabel found, deletes asset files
	/// and the bundle cache, and waits for Caching.ready. It then replaces m_gameSetup with a new
	/// instance and shows the completion dialog before closing the loading overlay.
	/// </summary>
	private IEnumerator StartCleanCache()
	{
		yield return new WaitForSeconds(1.0F);

    FontChanger.FontReset();
    UILabel[] labels = UnityEngine.Object.FindObjectsOfType(typeof(UILabel)) as UILabel[];
    if (labels.Length != 0)
    {
      foreach (var label in labels)
      {
        if (label != null)
        {
          label.RefreshCustom();
        }
      }
    }

		AssetManager.ClearAllAssetFile();
		AssetManager.ClearAssetCacheAssetBundle();
		while(!Caching.ready) yield return null;

		m_gameSetup = new GameSetup(this);

		SystemText text = Data.SystemText;
		dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetTitleLabel(text.Get("Title_0007"));
		dia.SetText(text.Get("Title_0009"), false);
		dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dia.SetPanelDepth(3000);


		UIManager.GetInstance().closeInSceneLoading(true);
  }
	// ソーシャルアカウント連携確認
	private void ShowAccountConnectWindow()
	{
		SystemText text = Data.SystemText;
		dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetSize( DialogBase.Size.M );
		dia.SetTitleLabel(text.Get("Account_0082"));
		dia.SetText(text.Get("Account_0083"), false);
		dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
		dia.SetButtonText(text.Get("Account_0084"), text.Get("Account_0085"));
		dia.SetButtonDelegate
		(
			new EventDelegate(() => 
			{
				UIManager.GetInstance().createAccount(AccountBase.DisplayType.ACCOUNT_LINK, AccountBase.TransitionOriginalScreen.OTHER);
			}), 
			new EventDelegate(startGameSetup)
		);
	}
}
