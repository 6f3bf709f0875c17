/*
 * Connects the game's UI to a video recording and live publishing backend, which is reached
 * through the VideoHostingManager singleton. Static helpers read and write a bit-packed set of
 * option flags stored in PlayerPrefs. They build the HUD for the current scene and open the many
 * info, confirmation and error dialogs at fixed overlay depths. The backend's lifecycle callbacks
 * (start, pause, finish, camera sessions, errors) are forwarded to the HUD, and those callbacks
 * keep the persisted flags in step. Instance state (the two mode switches, the current HUD scene,
 * the error dialog stack counter and the auto-stop timer) lives on the VideoHostingUtil singleton,
 * so every static accessor needs that instance to exist.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class VideoHostingUtil : SingletonMonoBehaviour<VideoHostingUtil>
{
	// 顔カメラウィンドウデフォルトサイズ
	public const int			FACECAMERAWINDOW_WIDTH_DEFAULT					= 72;
	public const int			FACECAMERAWINDOW_HEIGHT_DEFAULT					= 72;
	/// <summary>
	/// Bounds for the face camera window size in pixels, wider than the 72x72 default above so the
	/// window can be resized up to 400 in each direction.
	/// </summary>
	public const float			FACECAMERAWINDOW_WIDTH_MIN						= 72.0f;
	public const float			FACECAMERAWINDOW_WIDTH_MAX						= 400.0f;
	public const float			FACECAMERAWINDOW_HEIGHT_MIN						= 72.0f;
	public const float			FACECAMERAWINDOW_HEIGHT_MAX						= 400.0f;

	// 配信中に変更可能なタグ数
	private const int			TAGRECORDING_EDITABLE_CAPACITY					= 2;
	// 配信中に変更不可能なタグ数
	private const int			TAGRECORDING_UNEDITABLE_CAPACITY				= 2;
	// 投稿中に変更不可能なタグ数
	private const int			TAGPUBLISHING_UNEDITABLE_CAPACITY				= 3;

	/// <summary>
	/// Default shares the value 1 with Home, so a switch over HUDScene handles Default through the
	/// Home case.
	/// </summary>
	public enum HUDScene : int
	{
		Title				= 0,
		Home				= 1,
		Battle				= 2,
		BattleResult		= 3,
		RoomMatchRobby		= 4,
		Default				= Home,
	}

	/// <summary>
	/// Base panel depth for every dialog opened here; the auto-stop variant sits 10 higher so the
	/// recording-stopped dialog is placed over the others created at the base depth.
	/// </summary>
	public const int 			VIDEOHOSTING_DIALOG_OVERLAY_DEPTH				= 5000;
	public const int 			VIDEOHOSTING_DIALOG_OVERLAY_DEPTH_AUTOSTOP		= 5010;

	const int					NICONICODIALOG_BUTTON_NICONICO					= 0;
	const int					NICONICODIALOG_BUTTON_NICONAMA					= 1;
	const int					NICONICODIALOG_BUTTON_AGREE						= 2;
	const int					NICONICODIALOG_LABEL_NICONICO					= 0;
	const int					NICONICODIALOG_LABEL_NICONAMA					= 1;
	const int					NICONICODIALOG_LABEL_AGREE						= 2;
	const int					NICONICODIALOG_LABEL_DIALOGBODY					= 3;
	const int					NICONICODIALOG_TOGGLE_AGREE						= 0;

	public const int			VIDEOHOSTING_OPTION_DEFAULT						= 1;

	/// <summary>
	/// Count of open error dialogs, used to offset each new error dialog by
	/// ERROR_DIALOG_DEPTH_OFFSET so stacked errors do not share one depth.
	/// </summary>
	private int					_errorDialogDepthIndex							= 0;
	const int					ERROR_DIALOG_DEPTH_OFFSET						= 5;
	const int					ERROR_DIALOG_MAX								= 100;

	/// <summary>
	/// Wait between pressing the upload button on the stop-recording dialog and starting the
	/// upload.
	/// </summary>
	const float					DELAY_UPLOAD_SEC								= 0.3f;
	const float					DELAY_UPLOAD_RETURN_MUTE_SEC					= 1.0f;

	/// <summary>
	/// Prefab that is instantiated into the notification dialog; it must be assigned on the
	/// singleton's inspector, because CreateNicoNicoNotification reads it through the instance.
	/// </summary>
	[SerializeField]
	GameObject					_niconicoNotifcation;

	//! 編集可能タグリスト
	static List<string>			_tagRecordingEditable							= new List<string>( TAGRECORDING_EDITABLE_CAPACITY );
	//! 編集不可タグリスト
	static List<string>			_tagRecordingUnEditable							= new List<string>( TAGRECORDING_UNEDITABLE_CAPACITY );
	//! 投稿タグリスト
	static List<string>			_tagPublishingUnEditable						= new List<string>( TAGPUBLISHING_UNEDITABLE_CAPACITY );
	//! タグリストキャッシュ済みフラグ
	static bool					_isTagCached									= false;

	/// <summary>
	/// Converts the HUD's face camera locator from world space to a screen X through the UI camera.
	/// If the UI manager, the camera or the HUD is missing, it falls back to 0, the left screen
	/// edge.
	/// </summary>
	public static int GetFaceCameraWindowXDefault()
	{
		UIManager uimgr = UIManager.GetInstance();
		if ( null == uimgr ) {
			return 0;
		}

		if ( null == uimgr.getCamera() || null == uimgr.GetVideoHostingHUD() ) {
			return 0;
		}

		return (int)uimgr.getCamera().WorldToScreenPoint( uimgr.GetVideoHostingHUD().GetFaceCameraWindowLocator().position ).x;
	}

	/// <summary>
	/// Same as the X variant, but the fallback is Screen.height, which is the top edge because
	/// Unity screen coordinates start at the bottom-left.
	/// </summary>
	public static int GetFaceCameraWindowYDefault()
	{
		UIManager uimgr = UIManager.GetInstance();
		if ( null == uimgr ) {
			return Screen.height;
		}

		if ( null == uimgr.getCamera() || null == uimgr.GetVideoHostingHUD() ) {
			return Screen.height;
		}

		return (int)uimgr.getCamera().WorldToScreenPoint( uimgr.GetVideoHostingHUD().GetFaceCameraWindowLocator().position ).y;
	}

	/// <summary>
	/// Runs every frame only to advance the recording auto-stop countdown.
	/// </summary>
	void Update()
	{
		_UpdateRecordingAutoStopTimer();
	}

	// 配信機能ON/OFFをハードアクセスしにくいインスタンス変数で持ってます
	bool		_isRecordModeEnable			= false;

	/// <summary>
	/// Recording mode switch, kept on the singleton instance rather than in a static field;
	/// CheckAndCreateHUD, SetHUDScene, OnError and the name hiding helpers read it.
	/// </summary>
	public static bool GetRecordModeEnable()
	{
		return SingletonMonoBehaviour<VideoHostingUtil>.instance._isRecordModeEnable;
	}

	public static void SetRecordModeEnable( bool isEnable )
	{
		SingletonMonoBehaviour<VideoHostingUtil>.instance._isRecordModeEnable = isEnable;
	}

	// 投稿機能ON/OFFをハードアクセスしにくいインスタンス変数で持ってます
	bool		_isPublishModeEnable		= false;

	/// <summary>
	/// Publishing mode switch; OnStartPublishing turns it on, and it is consulted after the
	/// recording switch wherever both are checked.
	/// </summary>
	public static bool GetPublishModeEnable()
	{
		return SingletonMonoBehaviour<VideoHostingUtil>.instance._isPublishModeEnable;
	}

	public static void SetPublishModeEnable( bool isEnable )
	{
		SingletonMonoBehaviour<VideoHostingUtil>.instance._isPublishModeEnable = isEnable;
	}

	// オプションフラグ
	public enum Option : int
	{
		EnemyNameDisplay,			// 敵名表示フラグ(許可フラグ)
		RecordPauseInMenu,			// メニュー内配信一時停止フラグ

		UseRecordingFaceCamera,		// 録画 顔を映すか
		UseRecordingMicrophone,		// 録画 音声付けるか

		UsePublishingFaceCamera,	// 放送 顔を映すか
		UsePublishingMicrophone,	// 放送 音声付けるか	

		NicoNicoNotificationAgreement,	// ニコニコの注意事項見たかどうか
		AutoPauseRecording,				// プライバシーモードで自動的に配信を一時停止したか
		AutoPausePublishing,			// プライバシーモードで自動的に放送を一時停止したか
		AutoStopRecording,				// 配信時間になったので自動的に配信を終了したかどうか

		IsPublishing,					// 放送中かどうか
		IsRecording,					// 配信中かどうか

		Max,
	};
	
	/// <summary>
	/// Each Option value picks one bit of a single int saved under VIDEOHOSTING_FLAGS, from bit 0
	/// (EnemyNameDisplay) to bit 11 (IsRecording). Values outside 0..Max-1 read as false.
	/// </summary>
	public static bool GetOptionFlagFromPlayerPrefs( Option option )
	{
		if ( option < Option.EnemyNameDisplay ) {
			return false;
		}

		if ( option >= Option.Max ) {
			return false;
		}

		int	flags = Wizard.PlayerPrefsWrapper.GetValue( Wizard.PlayerPrefsWrapper.VIDEOHOSTING_FLAGS );
		// Example: AutoPauseRecording is 7, so the mask is 1<<7 = 128, and a stored value of 130
		// (128+2) reports it as set.
		return ( 0 != ( flags & ( 1 << (int)option ) ) );
	}
	
	/// <summary>
	/// Reads the whole flag word, changes one bit and writes the whole word back, so the other
	/// options keep their stored values. Out-of-range options are ignored without writing.
	/// </summary>
	public static void SetOptionFlagFromPlayerPrefs( Option option, bool enable )
	{
		if ( option < Option.EnemyNameDisplay ) {
			return;
		}
		
		if ( option >= Option.Max ) {
			return;
		}

		int	flags = Wizard.PlayerPrefsWrapper.GetValue( Wizard.PlayerPrefsWrapper.VIDEOHOSTING_FLAGS );
		if ( enable ) {
			// The & 0x1f limits the shift to 0..31, though the range checks above already keep it
			// at 0..11.
			flags |= ( 1 << ( (int)option & 0x1f ) );
		}
		else {
			flags &= ~( 1 << ( (int)option & 0x1f ) );
		}

		Wizard.PlayerPrefsWrapper.SetValue( Wizard.PlayerPrefsWrapper.VIDEOHOSTING_FLAGS, flags );
	}
	
	/// <summary>
	/// Fills the three static tag lists from localized system text once. If SystemText is not
	/// loaded yet, it returns without setting the cached flag, so the getters hand back empty lists
	/// and try again on their next call.
	/// </summary>
	private static void _CacheTagList()
	{
		if ( _isTagCached ) {
			return;
		}

		// Keeping the cached flag false here lets a later call succeed once system text is
		// available.
		if ( null == Wizard.Data.SystemText ) {
			return;
		}

		Wizard.SystemText st = Wizard.Data.SystemText;

		// The publishing list reuses two keys of the uneditable recording list plus one editable
		// recording key, which is why its capacity is 3 and the others are 2.
		_tagRecordingUnEditable.Add( st.Get( "VideoHosting_0041" ) );
		_tagRecordingUnEditable.Add( st.Get( "VideoHosting_0042" ) );

		_tagRecordingEditable.Add( st.Get( "VideoHosting_0043" ) );
		_tagRecordingEditable.Add( st.Get( "VideoHosting_0044" ) );

		_tagPublishingUnEditable.Add( st.Get( "VideoHosting_0041" ) );
		_tagPublishingUnEditable.Add( st.Get( "VideoHosting_0042" ) );
		_tagPublishingUnEditable.Add( st.Get( "VideoHosting_0044" ) );

		_isTagCached = true;
	}

	// 録画初期タイトル
	public static string GetRecordingTitle()
	{
		Wizard.SystemText st = Wizard.Data.SystemText;
		// The format string receives the player name and the current local time as "MM/dd HH:mm",
		// so each recording gets a different default title.
		string title = string.Format( st.Get( "VideoHosting_0045" ), Wizard.PlayerStaticData.UserName, System.DateTime.Now.ToString( "MM/dd HH:mm" ) );
		return title;
	}

	// 録画初期説明文
	public static string GetRecordingDesc()
	{
		return Wizard.Data.SystemText.Get( "VideoHosting_0058" );
	}

	// 録画編集可能タグリスト
	public static List<string> GetRecordingTagEditable()
	{
		// Returns the static list itself, not a copy, so a caller that changes it changes it for
		// every later caller.
		if ( !_isTagCached ) {
			_CacheTagList();
		}
		return _tagRecordingEditable;
	}

	// 録画変更不可能タグリストを取得
	public static List<string> GetRecordingTagUnEditable()
	{
		if ( !_isTagCached ) {
			_CacheTagList();
		}
		return _tagRecordingUnEditable;
	}

	// 放送タイトルを取得
	public static string GetPublishingTitle()
	{
		Wizard.SystemText st = Wizard.Data.SystemText;
		string title = string.Format( st.Get( "VideoHosting_0060" ), Wizard.PlayerStaticData.UserName );
		return title;
	}

	// 放送説明文を取得
	public static string GetPublishingDesc()
	{
		return Wizard.Data.SystemText.Get( "VideoHosting_0059" );
	}

	// 放送変更不可能タグリストを取得
	public static List<string> GetPublishingTagUnEditable()
	{
		if ( !_isTagCached ) {
			_CacheTagList();
		}
		return _tagPublishingUnEditable;
	}

	// 配信設定画面を生成
	public static void CreateVideoHostingSetting()
	{
		// ニコ生への通知を見たか
		if ( !VideoHostingUtil.GetOptionFlagFromPlayerPrefs( Option.NicoNicoNotificationAgreement ) ) {
			// The notification is shown instead of the settings screen until the
			// NicoNicoNotificationAgreement bit is set; this method never sets that bit itself.
			VideoHostingUtil.CreateNicoNicoNotification();
		}
		else {

			// Settings cannot be opened while a recording or broadcast is running, paused or not;
			// the user is told why instead.
			if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() || SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() ){
				CreateDialogInvalidOperation();
			}
			else{
				// The settings root dialog gets its title from the same key that
				// GetVideoHostingSettingTitle uses.
				DialogBase dialog = UIManager.GetInstance().CreateVideoHostingSettingRoot();
				dialog.SetTitleLabel( GetVideoHostingSettingTitle() );
			}
		}
	}

	/// <summary>
	/// Builds a medium close dialog with confirm and cancel texts and puts a fresh instance of the
	/// serialized notification prefab in it as the body.
	/// </summary>
	public static void CreateNicoNicoNotification()
	{
		Wizard.SystemText st = Wizard.Data.SystemText;

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );
		dialog.SetSize( DialogBase.Size.M );
		dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
		dialog.SetTitleLabel( st.Get( "VideoHosting_0037" ) );
		dialog.SetButtonText( st.Get( "Common_0004" ), st.Get( "Common_0005" ), null );

		// A new copy of the prefab is made per call and handed to the dialog through SetObj.
		GameObject	go			= UnityEngine.Object.Instantiate( SingletonMonoBehaviour<VideoHostingUtil>.instance._niconicoNotifcation ) as GameObject;
		dialog.SetObj( go );

		VideoHostingNicoNicoNotification niconico = go.GetComponent<VideoHostingNicoNicoNotification>();
		// 注意書画面が最後に表示されることによるボタン系の操作不能を防ぐ
		niconico.SetParent( dialog );
	}


	// 配信設定画面のタイトルを取得
	public static string GetVideoHostingSettingTitle()
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		return systemText.Get( "VideoHosting_0001" );
	}

	public static void CheckVideoHostingAndShowAchievement( Action cbAchievement )
	{
	}

	/// <summary>
	/// Lets a caller guard an action against active capture. Only capture that is running and not
	/// paused counts; paused capture lets cbClose run at once.
	/// </summary>
	public static void CheckVideoHostingAndExecAction( Action cbClose )
	{
		bool isPublishing			= SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublishingPause();
		bool isRecording			= SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause();
		
		// While capture is active, cbClose is deferred to the dialog's OnClose, so the action runs
		// only after the user dismisses the notice.
		if( isPublishing || isRecording ){
			Wizard.SystemText st	= Wizard.Data.SystemText;
			DialogBase dialog		= UIManager.GetInstance().CreateDialogClose( false );
			dialog.SetSize( DialogBase.Size.S );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
			dialog.SetTitleLabel( st.Get( "Common_0021" ) );
			dialog.SetButtonText( st.Get( "Common_0004" ), null, null );
			dialog.SetPanelDepth( VIDEOHOSTING_DIALOG_OVERLAY_DEPTH ); 

			// When both are active, the publishing text is the one shown.
			dialog.OnClose		+= cbClose;
			if( isPublishing ){
				dialog.SetText( st.Get( "VideoHosting_0069" ), false );
			}
			else {
				dialog.SetText( st.Get( "VideoHosting_0077" ), false );
			}

		}else{
			// With nothing active, the callback runs synchronously and no dialog is created.
			cbClose();
		}
	}

	/// <summary>
	/// Forces all sound off regardless of the player's setting.
	/// </summary>
	static void _OverrideSoundMute()
	{
		GameMgr.GetIns().GetSoundMgrIns().AllMute( true );
	}

	/// <summary>
	/// Restores the mute state from the saved SOUND_MUTE preference, undoing _OverrideSoundMute
	/// without needing to remember the previous state.
	/// </summary>
	static void _ReturnSoundMute()
	{
		GameMgr.GetIns().GetSoundMgrIns().AllMute( Wizard.PlayerPrefsWrapper.GetBool( Wizard.PlayerPrefsWrapper.SOUND_MUTE ) );
	}

	/// <summary>
	/// Mutes all sound and starts the upload only when recorded data exists and no upload is
	/// already running; otherwise it shows the no-data dialog. The mute is undone in OnClosedView.
	/// </summary>
	public static void UploadRecordingAndSoundMute()
	{
		// The IsUploading check keeps a second press from starting a parallel upload.
		if ( SingletonMonoBehaviour<VideoHostingManager>.instance.HasRecordedData() 
		  && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsUploading()) {
			_OverrideSoundMute();
			SingletonMonoBehaviour<VideoHostingManager>.instance.UploadRecording();
		  }
		  else {
			CreateDialogNotHasRecordedData();  
		  }
	}

	/// <summary>
	/// Target of the delayed call from the stop-recording dialog. It closes the in-scene loading
	/// indicator before starting the upload.
	/// </summary>
	static void _DelayUpload()
	{
		UIManager.GetInstance().closeInSceneCenterLoading( true );
		UploadRecordingAndSoundMute();
	}

	// どのシーンにいるかでアップロード系操作範囲を制限する
	public static void CheckAndCreateHUD( HUDScene scene )
	{
		// 共通部となるべくまとめたい
		if ( GetRecordModeEnable() ) {
			// Recording mode is checked first, so if both switches are on, the HUD is built in
			// Recording mode.
			UIManager.GetInstance().CreateVideoHostingHUD( VideoHostingHUD.HUDMode.Recording );
			SetHUDScene( scene );
		}
		else if ( GetPublishModeEnable() ) {
			UIManager.GetInstance().CreateVideoHostingHUD( VideoHostingHUD.HUDMode.Publishing );
			SetHUDScene( scene );
		}
		else{
			// With neither mode on, any existing HUD is removed, so calling this on every scene
			// entry keeps the HUD matched to the current mode.
			UIManager.GetInstance().DestroyVideoHostingHUD();
		}
	}

	// どのシーンにいるかでアップロード系操作範囲を制限する
	public static void SetHUDScene( HUDScene scene )
	{
		// Enables or disables the HUD's play and setting buttons per scene and mode, and stores
		// the scene for GetHUDScene. It does nothing, not even store the scene, when no HUD
		// exists.
		VideoHostingHUD hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null == hud ) {
			return;
		}

		// Both buttons default to disabled, so a scene with neither mode on, or any scene not
		// listed below, ends with both off.
		bool enablePlay		= false;
		bool enableSetting	= false;
		int  controlLayer	= VideoHostingHUD.CONTROLBUTTON_LAYER_DEFAULT;

		// Summary of the table: Home enables both in either mode. Battle, BattleResult and
		// RoomMatchRobby enable both for recording, but only settings for publishing. Title
		// disables both.
		switch ( scene ) {
		case HUDScene.Home:
			if ( GetRecordModeEnable() ) {
				// 配信だったら
				enablePlay		= true;
				enableSetting	= true;
			}
			else if ( GetPublishModeEnable() ) {
				// 放送だったら
				enablePlay		= true;
				enableSetting	= true;
			}
			break;

		// Battle is the only scene that moves the control buttons to a different layer.
		case HUDScene.Battle:
			if ( GetRecordModeEnable() ) {
				// 配信だったら
				enablePlay		= true;
				enableSetting	= true;
			}
			else if ( GetPublishModeEnable() ) {
				// 放送だったら
				enablePlay		= false;
				enableSetting	= true;
			}
			controlLayer		= VideoHostingHUD.CONTROLBUTTON_LAYER_BATTLE;
			break;

		case HUDScene.BattleResult:
			if ( GetRecordModeEnable() ) {
				// 配信だったら
				enablePlay		= true;
				enableSetting	= true;
			}
			else if ( GetPublishModeEnable() ) {
				// 放送だったら
				enablePlay		= false;
				enableSetting	= true;
			}
			break;

		case HUDScene.RoomMatchRobby:
			if ( GetRecordModeEnable() ) {
				// 配信だったら
				enablePlay		= true;
				enableSetting	= true;
			}
			else if ( GetPublishModeEnable() ) {
				// 放送だったら
				enablePlay		= false;
				enableSetting	= true;
			}
			break;

		case HUDScene.Title:
			if ( GetRecordModeEnable() ) {
				// 配信だったら
				enablePlay		= false;
				enableSetting	= false;
			}
			else if ( GetPublishModeEnable() ) {
				// 放送だったら
				enablePlay		= false;
				enableSetting	= false;
			}
			break;
		}

		// Stored before the HUD calls, so the auto-stop timer's
		// CheckHUDSceneUploadEnable(GetHUDScene()) sees the latest scene.
		SingletonMonoBehaviour<VideoHostingUtil>.instance._HUDScene = scene;
		hud.SetPushEnablePlay( enablePlay );
		hud.SetPushEnableSetting( enableSetting );
		hud.SetControlButtonLayer( controlLayer );
	}

	// 今HUDがどのシーンにあるか
	HUDScene 	_HUDScene	= HUDScene.Home;
	/// <summary>
	/// Returns the scene last passed to SetHUDScene while a HUD existed; it starts as Home.
	/// </summary>
	public static HUDScene GetHUDScene()
	{
		return SingletonMonoBehaviour<VideoHostingUtil>.instance._HUDScene;
	}

	/// <summary>
	/// Decides whether the stop-recording dialog offers an upload button. Title and Home allow it,
	/// and the three battle-related scenes do not.
	/// </summary>
	public static bool CheckHUDSceneUploadEnable( HUDScene scene )
	{
		// 特定シーンではUpload Buttonを表示しない
		if ( HUDScene.Battle == scene
		  || HUDScene.BattleResult == scene
		  || HUDScene.RoomMatchRobby == scene ) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// The face camera position can be adjusted only while publishing mode is on and the manager
	/// reports the publishing face camera as enabled; otherwise the switch is turned off.
	/// </summary>
	public static void FaceCameraAdjustSwitch()
	{
		VideoHostingHUD hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null == hud ) {
			return;
		}

		// 放送中
		if ( GetPublishModeEnable() 
		  && SingletonMonoBehaviour<VideoHostingManager>.instance.GetPublishingFaceCameraEnable() ) {
			// The adjustment is initialized before the switch is enabled, so the switch works on a
			// prepared state.
			hud.InitFaceCameraAdjust();
			hud.SetFaceCameraAdjustSwitchEnable(true);
		}
		else{
			hud.SetFaceCameraAdjustSwitchEnable(false);
		}
	}

	// HUDが初期化済みであることが確認でき次第カスタマイズする
	static IEnumerator _InitHUDForPublishing()
	{
		// Coroutine that polls once per frame until the HUD reports it is initialized; it needs a
		// HUD to exist when it starts, as OnStartPublishing guarantees by creating one just
		// before.
		VideoHostingHUD vhHUD = UIManager.GetInstance().GetVideoHostingHUD();
		while ( !vhHUD.GetInitialized() ) {
			yield return null;
		}

		// The HUD is fetched again after waiting, rather than reusing the reference taken before
		// the loop.
		VideoHostingHUD uiHUD = UIManager.GetInstance().GetVideoHostingHUD();
		uiHUD.OnStartPublishing();
		FaceCameraAdjustSwitch();
	}

	public static bool IsAutoPauseRecording()
	{
		return VideoHostingUtil.GetOptionFlagFromPlayerPrefs( Option.AutoPauseRecording );
	}

	public static bool IsAutoStopRecording()
	{
		return VideoHostingUtil.GetOptionFlagFromPlayerPrefs( Option.AutoStopRecording );
	}

	public static bool IsAutoPausePublishing()
	{
		return VideoHostingUtil.GetOptionFlagFromPlayerPrefs( Option.AutoPausePublishing );
	}

	/// <summary>
	/// Pauses a broadcast only if it is running and not already paused. With isSave, it records
	/// AutoPausePublishing so AutoResumePublishing will later resume it.
	/// </summary>
	public static void AutoPausePublishing( bool isSave )
	{
		// Because of this guard, a broadcast the user paused by hand is not marked, and so is not
		// resumed automatically.
		if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublishingPause() ){
			SingletonMonoBehaviour<VideoHostingManager>.instance.PausePublishing();
			//	メニューの設定記録
			if( isSave ){
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.AutoPausePublishing, true );
			}
		}
	}

	/// <summary>
	/// Recording counterpart of AutoPausePublishing, with the same guard and the same optional
	/// AutoPauseRecording mark.
	/// </summary>
	public static void AutoPauseRecording( bool isSave )
	{
		if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause() ){
			SingletonMonoBehaviour<VideoHostingManager>.instance.PauseRecording();
			//	メニューの設定記録
			if( isSave ){
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.AutoPauseRecording, true );
			}
		}
	}

	/// <summary>
	/// Stops a running recording whether or not it is paused. With isSave, it sets
	/// AutoStopRecording so IsAutoStopRecording reports the automatic stop.
	/// </summary>
	public static void AutoStopRecording( bool isSave )
	{
		if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() ){
			SingletonMonoBehaviour<VideoHostingManager>.instance.StopRecording();
			//	メニューの設定記録
			if( isSave ){
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.AutoStopRecording, true );
			}
		}
	}

	/// <summary>
	/// Acts only if an automatic pause was saved. It resumes only a broadcast that is still paused,
	/// then clears the mark either way, so a second call does nothing.
	/// </summary>
	public static void AutoResumePublishing()
	{
		if( IsAutoPausePublishing() ){
			if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublishingPause() ){
				SingletonMonoBehaviour<VideoHostingManager>.instance.ResumePublishing();
			}
			// Clearing the mark inside the if means a pause made with isSave false is never undone
			// here.
			VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.AutoPausePublishing, false );
		}
	}

	public static void AutoResumeRecording()
	{
		if( IsAutoPauseRecording() ){
			if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause() ){
				SingletonMonoBehaviour<VideoHostingManager>.instance.ResumeRecording();
			}
			VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.AutoPauseRecording, false );
		}
	}

	/// <summary>
	/// Pause keeps the remaining time, and Null means no countdown.
	/// </summary>
	enum RecordingAutoStopStatus : int
	{
		Null			= 0,
		Active			= 1,
		Pause			= 2,
	};

	//	配信時間制限
	private const float 	RECORD_AUTOSTOP_SEC_BUFFER 							= 10f;
	private const float 	RECORD_AUTOSTOP_SEC 								= 1510.0f;

	/// <summary>
	/// Only Active makes Update count down; Pause freezes _autoStopTimer at its current value.
	/// </summary>
	private RecordingAutoStopStatus	_autoStopStatus								= RecordingAutoStopStatus.Null;
	private double			_autoStopTimer										= 0.0;
	/// <summary>
	/// Counts down in real frame time. When the time runs out, it closes the setting menu, shows
	/// the stop dialog (with an upload button only if the stored HUD scene allows it), stops the
	/// recording and clears the timer.
	/// </summary>
	void _UpdateRecordingAutoStopTimer()
	{
		if ( _autoStopStatus != RecordingAutoStopStatus.Active ) {
			return;
		}

		// deltaTime is subtracted each frame. Example: at 60 fps, a timer of 1.0 reaches below
		// zero after about 61 frames.
		_autoStopTimer -= Time.deltaTime;
		// The check is strict, so the stop fires on the first frame the timer drops below zero,
		// not when it reaches exactly zero.
		if ( _autoStopTimer < 0 ) {
			VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
			if ( null != hud ) {
				hud.CloseSettingMenuDialog();
			}

			// The scene is read from the value stored by SetHUDScene, not from the active Unity
			// scene.
			bool							enableUpload = CheckHUDSceneUploadEnable( GetHUDScene() );

			CreateDialogStopRecording( enableUpload, true );
			SingletonMonoBehaviour<VideoHostingManager>.instance.StopRecording();
			// The status is reset so the next Update returns early and the stop sequence runs only
			// once.
			_StopRecordingAutoStopTimer();
		}
	}

	/// <summary>
	/// Resets before arming, so a new start always replaces any paused or running countdown with
	/// the full duration.
	/// </summary>
	private void _StartRecordingAutoStopTimer( float sec )
	{
		_StopRecordingAutoStopTimer();
		_autoStopStatus		= RecordingAutoStopStatus.Active;
		_autoStopTimer		= sec;
	}

	private void _StopRecordingAutoStopTimer()
	{
		_autoStopStatus		= RecordingAutoStopStatus.Null;
		_autoStopTimer		= 0f;
	}

	/// <summary>
	/// Pause and resume only change the status between Active and Pause, so calling them with no
	/// running timer has no effect.
	/// </summary>
	private void _PauseRecordingAutoStopTimer()
	{
		if ( _autoStopStatus == RecordingAutoStopStatus.Active ) {
			_autoStopStatus	= RecordingAutoStopStatus.Pause;
		}
	}

	private void _ResumeRecordingAutoStopTimer()
	{
		if ( _autoStopStatus == RecordingAutoStopStatus.Pause ) {
			_autoStopStatus	= RecordingAutoStopStatus.Active;
		}
	}

	public static string GetUserNameHidden( string userName )
	{
		if( GetRecordModeEnable() || GetPublishModeEnable() ) {
			// The name is replaced only while some capture mode is on and the EnemyNameDisplay bit
			// is clear; setting that bit shows real names even during capture.
			if ( !GetOptionFlagFromPlayerPrefs( Option.EnemyNameDisplay ) ) {
				//触らないから変数生成しない
				userName = Wizard.Data.SystemText.Get( "VideoHosting_0046" );
			}
		}
		return userName;
	}

	/// <summary>
	/// Unlike the name, the ID has no option and is always replaced while either mode is on.
	/// </summary>
	public static string GetUserIDHidden( string userID )
	{
		if( GetRecordModeEnable() || GetPublishModeEnable() ) {
			//プロパティ系でこんなことしたくないがローカライズを使いたいのでゆるして
			userID = Wizard.Data.SystemText.Get( "VideoHosting_0081" );
		}
		return userID;
	}

	// 録画中か判定開始
	public static void OnStartRecording()
	{
		VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null != hud ) {
			hud.OnStartRecording();
		}

		// Persisting IsRecording in PlayerPrefs means the flag outlives the session until
		// OnFinishRecording clears it.
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.IsRecording, true );
	}

	// 録画中か判定終了
	public static void OnFinishRecording()
	{
		// Clears AutoPauseRecording together with IsRecording, so AutoResumeRecording cannot act
		// on a recording that has already ended.
		VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null != hud ) {
			hud.OnFinishRecording();
		}

		//自動制御終了
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.AutoPauseRecording, false );
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.IsRecording, false );
	}

	// 録画一時停止した
	public static void OnPauseRecording()
	{
		VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null != hud ) {
			hud.OnPauseRecording();
		}
	}

	// 録画一時停止から再開した
	public static void OnResumeRecording()
	{
		VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null != hud ) {
			hud.OnResumeRecording();
		}
	}

	//! 録画データアップロード開始
	public static void OnStartUploadRecording()
	{
	}

	//! IgnisStream動画データのアップロードが終了し、STREAM投稿が完了した
	public static void OnFinishUploadRecording( string strVideoId, string strUrl )
	{
	}

	/// <summary>
	/// A camera session start only re-evaluates the adjustment switch, which stays off unless
	/// publishing with the face camera.
	/// </summary>
	public static void OnCameraStartedSession()
	{
		FaceCameraAdjustSwitch();
	}

	/// <summary>
	/// Ends any adjustment in progress before disabling the switch.
	/// </summary>
	public static void OnCameraStoppedSession()
	{
		VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null != hud ) {
			hud.EndFaceCameraAdjust();
			hud.SetFaceCameraAdjustSwitchEnable(false);
		}
	}

	public static void OnReadyForPublishing( NicoNicoPublisher publisher )
	{
		// NOP
	}
	
	// 放送開始
	public static void OnStartPublishing()
	{
		// The camera and microphone choices reported by the manager are saved as option bits when
		// the broadcast begins.
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.UsePublishingFaceCamera, SingletonMonoBehaviour<VideoHostingManager>.instance.GetPublishingFaceCameraEnable() );
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.UsePublishingMicrophone, SingletonMonoBehaviour<VideoHostingManager>.instance.GetPublishingMicrophoneEnable() );

		// The mode must be on before the coroutine below calls FaceCameraAdjustSwitch, which
		// checks GetPublishModeEnable.
		SetPublishModeEnable( true );
		
		UIManager.GetInstance().CreateVideoHostingHUD( VideoHostingHUD.HUDMode.Publishing );
		// Static methods cannot run coroutines, so the singleton instance hosts it.
		SingletonMonoBehaviour<VideoHostingUtil>.instance.StartCoroutine( _InitHUDForPublishing() );
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.IsPublishing, true );
	}

	// 放送終了
	public static void OnFinishPublishing( bool isTimeOut )
	{
		// Notifies the HUD, clears the automatic pause mark, shows the timeout or normal end
		// dialog, and then clears IsPublishing.
		VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null != hud ) {
			hud.OnFinishPublishing();
		}
		
		//自動制御終了
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.AutoPausePublishing, false );
		
		_CreateDialogStopPublishing( isTimeOut );
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.IsPublishing, false );
	}

	//! 放送一時停止した
	public static void OnPausePublishing()
	{
		VideoHostingHUD					hud = UIManager.GetInstance().GetVideoHostingHUD();
		if ( null != hud ) {
			hud.OnPausePublishing();
		}
	}
	
	//! ニコニコ動画プレミアム誘導View
	public static void OnOpenedView()
	{
		// NOP
	}

	//! ニコニコ動画プレミアム誘導View
	public static void OnClosedView()
	{
		// Undoes the sound override from UploadRecordingAndSoundMute, saves the manager's current
		// camera and microphone choices, and refreshes the adjustment switch, since they may have
		// changed while the view was open.
		_ReturnSoundMute();
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.UsePublishingFaceCamera, SingletonMonoBehaviour<VideoHostingManager>.instance.GetPublishingFaceCameraEnable() );
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.UsePublishingMicrophone, SingletonMonoBehaviour<VideoHostingManager>.instance.GetPublishingMicrophoneEnable() );
		FaceCameraAdjustSwitch();
	}
	//! ニコニコ動画プレミアム誘導View
	public static void OnOpenedChildView()
	{
		// NOP
	}
	//! ニコニコ動画プレミアム誘導View
	public static void OnClosedChildView()
	{
		// Same refresh as OnClosedView, but plays the cancel sound instead of restoring the mute
		// state.
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_CANCEL );
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.UsePublishingFaceCamera, SingletonMonoBehaviour<VideoHostingManager>.instance.GetPublishingFaceCameraEnable() );
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs( Option.UsePublishingMicrophone, SingletonMonoBehaviour<VideoHostingManager>.instance.GetPublishingMicrophoneEnable() );
		FaceCameraAdjustSwitch();
	}

	//! エラーが発生した
	public static void OnError( string domain, int code, string description, string reason )
	{
		// Errors are shown only while a capture mode is on; otherwise they are dropped silently.
		if ( !GetPublishModeEnable() && !GetRecordModeEnable() ) {
			return;
		}

		Wizard.SystemText st = Wizard.Data.SystemText;
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );
		dialog.SetSize( DialogBase.Size.L );
		dialog.SetTitleLabel( st.Get( "VideoHosting_0061" ) );
		// The raw description, reason, numeric code and domain are shown unlocalized, one per
		// line.
		dialog.SetText( description + "\n" + reason + "\nERRORCODE=" + code + "\n(" + domain + ")", false );
		dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
		dialog.SetFadeButtonEnabled( false );
		dialog.CloseOnOff( false );
		// Example: with two error dialogs open, the index is 2, so the new one gets depth 5000 +
		// 2*5 = 5010.
		dialog.SetPanelDepth( VIDEOHOSTING_DIALOG_OVERLAY_DEPTH +SingletonMonoBehaviour<VideoHostingUtil>.instance._errorDialogDepthIndex * ERROR_DIALOG_DEPTH_OFFSET );
		dialog.OnClose += _OnErrorClose;

		// Incremented after use, so the first error gets the base depth.
		SingletonMonoBehaviour<VideoHostingUtil>.instance._errorDialogDepthIndex++;
		// When the index passes 100, it wraps to 0, so the offset never exceeds 500.
		if ( SingletonMonoBehaviour<VideoHostingUtil>.instance._errorDialogDepthIndex > ERROR_DIALOG_MAX ) {
			SingletonMonoBehaviour<VideoHostingUtil>.instance._errorDialogDepthIndex = 0;
		}
	}

	/// <summary>
	/// Runs when an error dialog closes and lowers the index, but never below 0, so a close after a
	/// wrap does not produce negative depths.
	/// </summary>
	static void _OnErrorClose()
	{
		SingletonMonoBehaviour<VideoHostingUtil>.instance._errorDialogDepthIndex--;
		if ( SingletonMonoBehaviour<VideoHostingUtil>.instance._errorDialogDepthIndex < 0 ) {
			SingletonMonoBehaviour<VideoHostingUtil>.instance._errorDialogDepthIndex = 0;
		}
	}

	//! エラーの恐れがあるので、放送ウィンドウを見て下さい
	public static void OnErrorShowPublishView()
	{
		// Fixed-text variant of the error dialog at the base depth; it is shown whether or not a
		// capture mode is on and does not change the error stack index.
		Wizard.SystemText st = Wizard.Data.SystemText;
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );
		dialog.SetSize( DialogBase.Size.M );
		dialog.SetTitleLabel( st.Get( "VideoHosting_0061" ) );
		dialog.SetText( st.Get( "VideoHosting_0062" ), false );
		dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
		dialog.SetFadeButtonEnabled( false );
		dialog.CloseOnOff( false );
		dialog.SetPanelDepth( VIDEOHOSTING_DIALOG_OVERLAY_DEPTH );
	}

	/// <summary>
	/// On reset, a running broadcast is paused with the resume mark saved, any recording is stopped
	/// with its mark saved, and both camera/microphone setups are switched off.
	/// </summary>
	public static void OnSoftwareReset()
	{
		AutoPausePublishing( true );
		AutoStopRecording( true );
		SingletonMonoBehaviour<VideoHostingManager>.instance.SetRecordingFaceCameraMicrophoneStatus( false, false );
		SingletonMonoBehaviour<VideoHostingManager>.instance.SetPublishingFaceCameraMicrophoneStatus( false, false );
	}







	/// <summary>
	/// Short form for a small OK dialog with a title and body key and no custom button text.
	/// </summary>
	private static DialogBase _CreateVideoHostingDialogCommon( string strKeyTitle, string strKeyText )
	{
		return _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.OkBtn, strKeyTitle, strKeyText, string.Empty, string.Empty );
	}

	/// <summary>
	/// Builds every small dialog here from system text keys. Button texts are set only as a pair
	/// when both keys are non-empty, or the first alone when only it is given. A lone second key is
	/// ignored.
	/// </summary>
	private static DialogBase _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout layout, string strKeyTitle, string strKeyText, string strKeyButton1, string strKeyButton2 )
	{
		Wizard.SystemText st	= Wizard.Data.SystemText;
		DialogBase dialog		= UIManager.GetInstance().CreateDialogClose( false );
		dialog.SetSize( DialogBase.Size.S );
		dialog.SetButtonLayout( layout );
		dialog.SetTitleLabel( st.Get( strKeyTitle ) );
		dialog.SetText( st.Get( strKeyText ), false );
		if ( !string.IsNullOrEmpty( strKeyButton1 ) && !string.IsNullOrEmpty( strKeyButton2 ) ) {
			dialog.SetButtonText( st.Get( strKeyButton1 ), st.Get( strKeyButton2 ), null );
		}
		else if ( !string.IsNullOrEmpty( strKeyButton1 ) ) {
			dialog.SetButtonText( st.Get( strKeyButton1 ), null, null );
		}

		dialog.SetPanelDepth( VIDEOHOSTING_DIALOG_OVERLAY_DEPTH ); 
		return dialog;
	}

	// 録画アップロードしようとしたんだけどデータがなかった
	public static void CreateDialogNotHasRecordedData()
	{
		_CreateVideoHostingDialogCommon( "Common_0021", "VideoHosting_0075" );
	}

	/// <summary>
	/// The upload variant offers a second button that schedules _DelayUpload after
	/// DELAY_UPLOAD_SEC; the other variant has a single OK. Both use the higher auto-stop depth.
	/// </summary>
	public static void CreateDialogStopRecording( bool isUseUploadButton, bool isTimeOut )
	{
		if ( isUseUploadButton ) {
			string strKeyText		= "VideoHosting_0038";
			string strKeyButton2	= "VideoHosting_0073";
			DialogBase dialog		= _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.BlueBtn_CancelBtn, "Common_0021", strKeyText, "Common_0004", strKeyButton2 );
			// The upload is started through a coroutine on the singleton, so it runs
			// DELAY_UPLOAD_SEC after the press rather than inside the button handler.
			dialog.onPushButton2 += () =>{
				SingletonMonoBehaviour<VideoHostingUtil>.instance.StartCoroutine( Timer.DelayMethod( DELAY_UPLOAD_SEC, _DelayUpload ) );
			};
			dialog.SetPanelDepth( VIDEOHOSTING_DIALOG_OVERLAY_DEPTH_AUTOSTOP ); 
		}
		else {
			string strKeyText		= "VideoHosting_0074";
			DialogBase dialog		= _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.OkBtn, "Common_0021", strKeyText, "Common_0004", string.Empty );
			dialog.SetPanelDepth( VIDEOHOSTING_DIALOG_OVERLAY_DEPTH_AUTOSTOP ); 
		}
	}

	/// <summary>
	/// Picks one of two body keys based on whether the broadcast ended by timeout.
	/// </summary>
	private static void _CreateDialogStopPublishing( bool isTimeOut )
	{
		string					strKeyText			= string.Empty;
		if ( isTimeOut ) {
			strKeyText = "VideoHosting_0039";
		}
		else {
			strKeyText = "VideoHosting_0040";
		}

		_CreateVideoHostingDialogCommon( "Common_0021", strKeyText );
	}

	public static void CreateDialogNotSupported()
	{
		_CreateVideoHostingDialogCommon( "Error_0001", "VideoHosting_0080" );
	}

	public static void CreateDialogInvalidOperation()
	{
		string	strKeyText			= string.Empty;
		// Publishing is checked before recording, so its message wins when both are active.
		if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() ) {
			strKeyText			= "VideoHosting_0067";
		}
		else if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() ) {
			strKeyText			= "VideoHosting_0068";
		}

		_CreateVideoHostingDialogCommon( "Common_0021", strKeyText );
	}

	/// <summary>
	/// Same key choice as CreateDialogInvalidOperation, with publishing first, but with an explicit
	/// confirm button text.
	/// </summary>
	public static void CreateDialogPrivacyAccount()
	{
		string	strKeyText			= string.Empty;
		if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() ) {
			strKeyText			= "VideoHosting_0057";
		}
		else if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() ) {
			strKeyText			= "VideoHosting_0056";
		}

		_CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.OkBtn, "Common_0021", strKeyText, "Common_0004", string.Empty );
	}

	public static void CreateDialogAchievementEnter()
	{
		string	strKeyText			= string.Empty;
		if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() ) {
			strKeyText				= "VideoHosting_0072";
		}
		else if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() ) {
			strKeyText				= "VideoHosting_0068";
		}

		_CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.OkBtn, "Common_0021", strKeyText, "Common_0004", string.Empty );
	}

	/// <summary>
	/// Warns before entering a privacy-sensitive screen. Confirming pauses a broadcast with the
	/// resume mark saved, or stops a recording without a mark; cbPushOK is added afterwards, so it
	/// runs after that handler.
	/// </summary>
	public static void CreateDialogPrivacyBuyCrystalEnter( Action cbPushOK )
	{
		DialogBase	dialog				= null;
		if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() ) {
			string	strKeyTitle			= "VideoHosting_0078";
			string	strKeyText			= "VideoHosting_0054";
			string	strKeyButton1		= "VideoHosting_0063";
			dialog						= _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.BlueBtn_CancelBtn, strKeyTitle, strKeyText, strKeyButton1, string.Empty );
			dialog.onPushButton1		+= () => {
				// まず放送を一時停止させる
				AutoPausePublishing( true );
			};
		}
		else if ( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() ) {
			string	strKeyTitle			= "VideoHosting_0079";
			string	strKeyText			= "VideoHosting_0052";
			string	strKeyButton1		= "VideoHosting_0064";
			dialog						= _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.BlueBtn_CancelBtn, strKeyTitle, strKeyText, strKeyButton1, string.Empty );
			dialog.onPushButton1		+= () => {
				// まず配信を終了させる
				AutoStopRecording( false );
			};
		}

		// With no active broadcast or recording, no dialog is created and cbPushOK is never
		// called.
		if ( null == dialog ) {
			return;
		}

		if ( null != cbPushOK ) {
			dialog.onPushButton1	+= cbPushOK;
		}
	}

	/// <summary>
	/// Its OnClose calls AutoResumePublishing, which resumes only what the enter dialog auto-paused
	/// with its saved mark.
	/// </summary>
	public static void CreateDialogPrivacyBuyCrystalExit()
	{
		DialogBase	dialog				= null;
		dialog							= _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.OkBtn, "Common_0021", "VideoHosting_0055", "Common_0004", string.Empty );
		dialog.OnClose					+= AutoResumePublishing;
	}

	/// <summary>
	/// cbPushOK is attached to OnClose, so it runs however the dialog is closed, not only on the OK
	/// button.
	/// </summary>
	public static void CreateDialogPrivacyAutoStopRecordingTitle( Action cbPushOK )
	{
		DialogBase	dialog				= _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.OkBtn, "Common_0021", "VideoHosting_0066", "Common_0004", string.Empty );
		dialog.OnClose					+= cbPushOK;
	}

	/// <summary>
	/// Same pattern as the auto-stop recording notice, with its own body key and the callback run
	/// on close.
	/// </summary>
	public static void CreateDialogPrivacyAutoPausePublishingTitle( Action cbPushOK )
	{
		DialogBase	dialog				= _CreateVideoHostingDialogCommon( DialogBase.ButtonLayout.OkBtn, "Common_0021", "VideoHosting_0065", "Common_0004", string.Empty );
		dialog.OnClose					+= cbPushOK;
	}
}
