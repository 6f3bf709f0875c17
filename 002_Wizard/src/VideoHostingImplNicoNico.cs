/*
 * Connects the VideoHostingImplBase operations for recording, uploading, publishing and the face
 * camera to NicoNico.SharedInstance. Update polls until the static _isNicoNicoInstantiated flag,
 * raised by VideoHostingInitializer, is true; it then subscribes the callbacks once. Once NicoNico
 * exposes a Camera, Update also applies the default preview rectangle. Every callback reports to
 * the matching VideoHostingUtil handler, and some also update local state such as the pause flag
 * or the remaining publish time. A change of recording camera mode while a session runs is done as
 * a stop followed by a restart, and OnCameraStoppedSession finishes that sequence.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// VideoHostingクラスのニコ動実装クラス
/// </summary>
public class VideoHostingImplNicoNico : VideoHostingImplBase
{
    /// <summary>
    /// Set once Initialize has subscribed the callbacks; Update checks it so subscription happens a
    /// single time.
    /// </summary>
    bool _isInitialized = false;
    /// <summary>
    /// Set once InitializeFaceCamera has placed the preview; it stays false for as long as NicoNico
    /// has no Camera.
    /// </summary>
    bool _isCameraInitialized = false;
    /// <summary>
    /// Kept locally rather than read from NicoNico: PauseRecording sets it, while ResumeRecording,
    /// Start and OnStartRecording clear it. IsRecordingPause returns it.
    /// </summary>
    bool _isRecordingPaused = false;
    /// <summary>
    /// Latest remaining publish time, written by OnReadyForPublishing and OnUpdatePublishingTime.
    /// OnFinishPublishing reads it to decide whether the broadcast ran out of time, then resets it
    /// to zero.
    /// </summary>
    float _lastRemainingTime = 0.0f;
    /// <summary>
    /// Recording-side mode last applied by SetRecordingFaceCameraMicrophoneStatus; the recording
    /// camera and microphone getters derive their answers from it.
    /// </summary>
    RecCameraMode _recCameraMode = RecCameraMode.Off;
    /// <summary>
    /// Raised when a new mode needs the running camera session stopped first;
    /// OnCameraStoppedSession clears it and starts a session with the current mode.
    /// </summary>
    bool _isReqRecCamersStart = false;

    // モード　-------------
    // 音声のみ、カメラのみ、音声とカメラ、　どちらも外部でチェック
    //-----------------------

    /// <summary>NicoNicoのインスタンス初期化が完了したらtrue</summary>
    public static bool _isNicoNicoInstantiated = false;

    override protected void Start()
    {
        base.Start();
        // A freshly started component begins unpaused.
        _isRecordingPaused = false;
    }

    /// <summary>
    /// Removes each of the 18 handlers that Initialize adds, one for one, before the base class
    /// tears down.
    /// </summary>
    override protected void OnDestroy()
    {
        // remove callbacks
        NicoNico.SharedInstance.FailedError -= OnError;
        NicoNico.SharedInstance.StartedRecording -= OnStartRecording;
        NicoNico.SharedInstance.StoppedRecording -= OnFinishRecording;
        NicoNico.SharedInstance.PausedRecording -= OnPauseRecording;
        NicoNico.SharedInstance.ResumedRecording -= OnResumeRecording;
        NicoNico.SharedInstance.StartedUploading -= OnStartUploadRecording;
        NicoNico.SharedInstance.FinishedUploading -= OnFinishUploadRecording;
        NicoNico.SharedInstance.ReadyForPublishing -= OnReadyForPublishing;
        NicoNico.SharedInstance.StartedPublishing -= OnStartPublishing;
        NicoNico.SharedInstance.StoppedPublishing -= OnFinishPublishing;
        NicoNico.SharedInstance.PausedPublishing -= OnPausePublishing;
        NicoNico.SharedInstance.UpdatePublishTimes -= OnUpdatePublishingTime;
        NicoNico.SharedInstance.OpenedView -= OnOpenedView;
        NicoNico.SharedInstance.ClosedView -= OnClosedView;
        NicoNico.SharedInstance.OpenedChildView -= OnOpenedChildView;
        NicoNico.SharedInstance.ClosedChildView -= OnClosedChildView;
        NicoNico.SharedInstance.CameraStartedSession -= OnCameraStartedSession;
        NicoNico.SharedInstance.CameraStoppedSession -= OnCameraStoppedSession;

        base.OnDestroy();
    }

    /// <summary>
    /// Polls every frame because the NicoNico object is created elsewhere. Subscription waits only
    /// for the static flag, while face camera setup also waits for a non-null Camera, so the two
    /// steps can finish on different frames.
    /// </summary>
    private void Update()
    {
        if (false == _isInitialized && _isNicoNicoInstantiated) {
            Initialize();
        }

        if (false == _isCameraInitialized && _isNicoNicoInstantiated && IsFaceCameraReady()) {
            InitializeFaceCamera();
        }
    }

    /// <summary>
    /// Must run at most once, which the flag set at the end ensures; a second run would add every
    /// handler again and double each callback.
    /// </summary>
    private void Initialize()
    {
        NicoNico.SharedInstance.FailedError += OnError;
        NicoNico.SharedInstance.StartedRecording += OnStartRecording;
        NicoNico.SharedInstance.StoppedRecording += OnFinishRecording;
        NicoNico.SharedInstance.PausedRecording += OnPauseRecording;
        NicoNico.SharedInstance.ResumedRecording += OnResumeRecording;
        NicoNico.SharedInstance.StartedUploading += OnStartUploadRecording;
        NicoNico.SharedInstance.FinishedUploading += OnFinishUploadRecording;
        NicoNico.SharedInstance.ReadyForPublishing += OnReadyForPublishing;
        NicoNico.SharedInstance.StartedPublishing += OnStartPublishing;
        NicoNico.SharedInstance.StoppedPublishing += OnFinishPublishing;
        NicoNico.SharedInstance.PausedPublishing += OnPausePublishing;
        NicoNico.SharedInstance.UpdatePublishTimes += OnUpdatePublishingTime;
        NicoNico.SharedInstance.OpenedView += OnOpenedView;
        NicoNico.SharedInstance.ClosedView += OnClosedView;
        NicoNico.SharedInstance.OpenedChildView += OnOpenedChildView;
        NicoNico.SharedInstance.ClosedChildView += OnClosedChildView;
        NicoNico.SharedInstance.CameraStartedSession += OnCameraStartedSession;
        NicoNico.SharedInstance.CameraStoppedSession += OnCameraStoppedSession;

        _isInitialized = true;
    }

    /// <summary>
    /// The face camera counts as ready as soon as NicoNico exposes a Camera object.
    /// </summary>
    private bool IsFaceCameraReady()
    {
        return (null != NicoNico.SharedInstance.Camera);
    }

    /// <summary>
    /// Uses the default position from VideoHostingUtil and a 72 by 72 size. X and Y go through the
    /// public setters, so Y is mirrored against the screen height like any caller-supplied value.
    /// </summary>
    private void InitializeFaceCamera()
    {
        SetFaceCameraWindowX(VideoHostingUtil.GetFaceCameraWindowXDefault());
        SetFaceCameraWindowY(VideoHostingUtil.GetFaceCameraWindowYDefault());
        SetFaceCameraWindowWidth(72);
        SetFaceCameraWindowHeight(72);

        _isCameraInitialized = true;
    }

    public override bool IsVideoHostingSupported()
    {
        return NicoNico.SharedInstance.IsEnabled;
    }

    public override void StartRecording()
    {
        NicoNico.SharedInstance.StartRecording();
    }

    public override void StopRecording()
    {
        NicoNico.SharedInstance.StopRecording();
    }

    public override void PauseRecording()
    {
        NicoNico.SharedInstance.PauseRecording();
        _isRecordingPaused = true;
    }

    public override void ResumeRecording()
    {
        NicoNico.SharedInstance.ResumeRecording();
        _isRecordingPaused = false;
    }

    /// <summary>
    /// While publishing, this reports not recording whatever NicoNico's own flag says, so callers
    /// never see both states at once.
    /// </summary>
    public override bool IsRecording()
    {
        if (IsPublising()) {
            return false;
        }

        return NicoNico.SharedInstance.IsRecording;
    }

    public override bool IsRecordingPause()
    {
        return _isRecordingPaused;
    }

    public override bool HasRecordedData()
    {
        return NicoNico.SharedInstance.HasRecordedMovie;
    }

    /// <summary>
    /// Opens NicoNico's upload view in the Game category, with the title, description and the
    /// editable and fixed tag lists supplied by VideoHostingUtil.
    /// </summary>
    public override void UploadRecording()
    {
        string title = VideoHostingUtil.GetRecordingTitle();
        string desc = VideoHostingUtil.GetRecordingDesc();
        List<string> tagsEditable = VideoHostingUtil.GetRecordingTagEditable();
        List<string> tagsUnEditable = VideoHostingUtil.GetRecordingTagUnEditable();
        bool isSuccess = NicoNico.SharedInstance.ShowUploadView(NicoNico.VideoCategory.Game,
                                                                title,
                                                                desc,
                                                                tagsEditable,
                                                                tagsUnEditable);
    }

    public override bool IsUploading()
    {
        return NicoNico.SharedInstance.IsUploading;
    }

    /// <summary>
    /// Opens the portal view, passing null as the first argument along with the publishing title,
    /// description and fixed tags.
    /// </summary>
    public override void WatchRecording()
    {
        string title = VideoHostingUtil.GetPublishingTitle();
        string desc = VideoHostingUtil.GetPublishingDesc();
        List<string> tags = VideoHostingUtil.GetPublishingTagUnEditable();
        bool isSuccess = NicoNico.SharedInstance.ShowPortalView(null,
                                                                title,
                                                                desc,
                                                                tags);
    }

    /// <summary>
    /// Only shows NicoNico's publish view; the broadcast itself starts later, in
    /// OnReadyForPublishing.
    /// </summary>
    public override void StartPublishing()
    {
        string title = VideoHostingUtil.GetPublishingTitle();
        string desc = VideoHostingUtil.GetPublishingDesc();
        List<string> tags = VideoHostingUtil.GetPublishingTagUnEditable();
        bool isSuccess = NicoNico.SharedInstance.ShowPublishView(title,
                                                                desc,
                                                                tags);
        // A false return means the view could not be shown, and VideoHostingUtil is told through
        // its dedicated error hook.
        if (false == isSuccess) {
            //　@公開サーバーに接続失敗
            VideoHostingUtil.OnErrorShowPublishView();
        }
    }

    public override void StopPublishing()
    {
        bool isSuccess = NicoNico.SharedInstance.Publisher.StopPublishing();
    }

    public override void PausePublishing()
    {
        bool isSuccess = NicoNico.SharedInstance.Publisher.PausePublishing();
    }

    /// <summary>
    /// Resuming uses the publisher's StartPublishing, the same call OnReadyForPublishing makes to
    /// begin a broadcast.
    /// </summary>
    public override void ResumePublishing()
    {
        bool isSuccess = NicoNico.SharedInstance.Publisher.StartPublishing();
    }

    /// <summary>
    /// With no Publisher object this reports not publishing; IsPublishingPause below treats a
    /// missing Publisher the same way.
    /// </summary>
    public override bool IsPublising()
    {
        return (null != NicoNico.SharedInstance.Publisher)
            ? NicoNico.SharedInstance.Publisher.IsPublishing
            : false;
    }

    public override bool IsPublishingPause()
    {
        return (null != NicoNico.SharedInstance.Publisher)
            ? NicoNico.SharedInstance.Publisher.IsPaused
            : false;
    }

    public override void SetPublishingReceiveCommentEnable(bool isEnable)
    {
        NicoNico.SharedInstance.Publisher.IsCommentVisible = isEnable;
    }

    public override void ShowPublishingMenu()
    {
        NicoNico.SharedInstance.ShowPublishMenu();
    }

    /// <summary>
    /// Turns the two flags into a RecCameraMode and acts only when that mode differs from the
    /// stored one. Off stops a running session. Any other mode starts a session directly when none
    /// is running; otherwise it stops the running session and raises _isReqRecCamersStart so the
    /// stop callback restarts it. Example: switching from CameraOnly to CameraAndMicrophone while
    /// running stops the session, and the restart unmutes the microphone.
    /// </summary>
    public override void SetRecordingFaceCameraMicrophoneStatus(bool isEnableCamera, bool isEnableMicrophone)
    {
        // 顔カメラごと停止 カメラ起動にも必要なのでチェックは直後に
        if (null == NicoNico.SharedInstance.Camera) {
            // Returns before the stored mode changes, so a later call with the same flags is not
            // skipped as a duplicate.
            return;
        }

        RecCameraMode oldRecCamerMode = _recCameraMode;
        RecCameraMode nowRecCamerMode = RecCameraMode.Off;
        if (isEnableCamera && isEnableMicrophone) {
            nowRecCamerMode = RecCameraMode.CameraAndMicrophone;
        }
        else if (isEnableCamera) {
            nowRecCamerMode = RecCameraMode.CameraOnly;
        }
        else if (isEnableMicrophone) {
            nowRecCamerMode = RecCameraMode.MicrophoneOnly;
        }
        else {
            nowRecCamerMode = RecCameraMode.Off;
        }

        // An unchanged mode causes no stop and no restart.
        if (nowRecCamerMode == oldRecCamerMode) {
            return;
        }

        // The new mode is stored before the session is touched, because the start path reads
        // _recCameraMode rather than a local value.
        _recCameraMode = nowRecCamerMode;
        if (RecCameraMode.Off == _recCameraMode) {
            if (NicoNico.SharedInstance.Camera.IsRunning) {
                NicoNico.SharedInstance.Camera.StopSession();
            }
        }
        else {
            if (false == NicoNico.SharedInstance.Camera.IsRunning) {
                StartRecordingFaceCameraSession(_recCameraMode);
            }
            else {
                // The restart cannot happen here while the session is still running, so it is
                // deferred to OnCameraStoppedSession.
                _isReqRecCamersStart = true;
                NicoNico.SharedInstance.Camera.StopSession();
            }
        }
    }

    /// <summary>
    /// True for CameraOnly and CameraAndMicrophone.
    /// </summary>
    public override bool GetRecordingFaceCameraEnable()
    {
        return (_recCameraMode == RecCameraMode.CameraAndMicrophone)
            || (RecCameraMode.CameraOnly == _recCameraMode);
    }

    /// <summary>
    /// True for MicrophoneOnly and CameraAndMicrophone.
    /// </summary>
    public override bool GetRecordingMicrophoneEnable()
    {
        return (_recCameraMode == RecCameraMode.CameraAndMicrophone)
            || (RecCameraMode.MicrophoneOnly == _recCameraMode);
    }

    public override void SetRecordingMicrophoneGain(float gain)
    {
        // Clamped to the 0 to 1 range, so 1.5 becomes 1.0 and -0.2 becomes 0.0. Without a Camera
        // the value is dropped.
        gain = Mathf.Clamp(gain, 0.0f, 1.0f);
        if (null != NicoNico.SharedInstance.Camera) {
            NicoNico.SharedInstance.Camera.MicrophoneGain = gain;
        }
    }

    public override float GetRecordingMicrophoneGain()
    {
        // Reads 0 when there is no Camera.
        return (null != NicoNico.SharedInstance.Camera) ? NicoNico.SharedInstance.Camera.MicrophoneGain : 0.0f;
    }

    /// <summary>
    /// Both callers pass _recCameraMode, and the settings are chosen from that field.
    /// CameraAndMicrophone is unmuted video, CameraOnly is muted video, and MicrophoneOnly is
    /// unmuted audio only. Off starts no session.
    /// </summary>
    private void StartRecordingFaceCameraSession(RecCameraMode mode)
    {
        if (_recCameraMode == RecCameraMode.CameraAndMicrophone) {
            NicoNico.SharedInstance.Camera.IsMicrophoneMuted = false;
            NicoNico.SharedInstance.Camera.IsAudioOnly = false;
            NicoNico.SharedInstance.Camera.StartSession();
        }
        else if (_recCameraMode == RecCameraMode.CameraOnly) {
            NicoNico.SharedInstance.Camera.IsMicrophoneMuted = true;
            NicoNico.SharedInstance.Camera.IsAudioOnly = false;
            NicoNico.SharedInstance.Camera.StartSession();
        }
        else if (_recCameraMode == RecCameraMode.MicrophoneOnly) {
            NicoNico.SharedInstance.Camera.IsMicrophoneMuted = false;
            NicoNico.SharedInstance.Camera.IsAudioOnly = true;
            NicoNico.SharedInstance.Camera.StartSession();

        }
    }

    /// <summary>
    /// Unlike the recording side, nothing is stored locally: the mode goes straight to the
    /// Publisher and the getters below read it back. Both flags false maps to None, and a missing
    /// Publisher makes the call do nothing.
    /// </summary>
    public override void SetPublishingFaceCameraMicrophoneStatus(bool isEnableCamera, bool isEnalbeMicrophon)
    {
        if (null == NicoNico.SharedInstance.Publisher) {
            return;
        }

        if (isEnableCamera && isEnalbeMicrophon) {
            NicoNico.SharedInstance.Publisher.PublishCameraMode = NicoNicoPublisher.CameraMode.CameraAndMicrophone;
        }
        else if (isEnableCamera) {
            NicoNico.SharedInstance.Publisher.PublishCameraMode = NicoNicoPublisher.CameraMode.CameraOnly;
        }
        else if (isEnalbeMicrophon) {
            NicoNico.SharedInstance.Publisher.PublishCameraMode = NicoNicoPublisher.CameraMode.MicrophoneOnly;
        }
        else {
            NicoNico.SharedInstance.Publisher.PublishCameraMode = NicoNicoPublisher.CameraMode.None;
        }
    }

    /// <summary>
    /// Reports the camera on for CameraOnly or CameraAndMicrophone, and false when there is no
    /// Publisher.
    /// </summary>
    public override bool GetPublishingFaceCameraEnable()
    {
        if (null == NicoNico.SharedInstance.Publisher) {
            return false;
        }
        NicoNicoPublisher.CameraMode mode = NicoNico.SharedInstance.Publisher.PublishCameraMode;
        return (NicoNicoPublisher.CameraMode.CameraAndMicrophone == mode)
            || (NicoNicoPublisher.CameraMode.CameraOnly == mode);
    }

    /// <summary>
    /// Reports the microphone on for MicrophoneOnly or CameraAndMicrophone, and false when there is
    /// no Publisher.
    /// </summary>
    public override bool GetPublishingMicrophoneEnable()
    {
        if (null == NicoNico.SharedInstance.Publisher) {
            return false;
        }
        NicoNicoPublisher.CameraMode mode = NicoNico.SharedInstance.Publisher.PublishCameraMode;
        return (NicoNicoPublisher.CameraMode.CameraAndMicrophone == mode)
            || (NicoNicoPublisher.CameraMode.MicrophoneOnly == mode);
    }

    public override void SetPublishingMicrophoneGain(float gain)
    {
        // Same 0 to 1 clamp as the recording gain; without a Publisher the value is dropped.
        gain = Mathf.Clamp(gain, 0.0f, 1.0f);
        if (null != NicoNico.SharedInstance.Publisher) {
            NicoNico.SharedInstance.Publisher.MicrophoneGain = gain;
        }
    }

    public override float GetPublishingMicrophoneGain()
    {
        return (null != NicoNico.SharedInstance.Publisher) ? NicoNico.SharedInstance.Publisher.MicrophoneGain : 0.0f;
    }

    public override void SetFaceCameraWindowVisible(bool isVisible)
    {
        if (null != NicoNico.SharedInstance.Camera) {
            NicoNico.SharedInstance.Camera.IsPreviewVisible = isVisible;
        }
    }

    public override int GetFaceCameraWindowX()
    {
        // The float position is cast to int, which drops any fraction; the result is 0 when there
        // is no Camera.
        return (null != NicoNico.SharedInstance.Camera) ? (int)NicoNico.SharedInstance.Camera.PreviewPositionX : 0;
    }

    public override void SetFaceCameraWindowX(int screenX)
    {
        if (null != NicoNico.SharedInstance.Camera) {
            NicoNico.SharedInstance.Camera.PreviewPositionX = (float)screenX;
        }
    }

    public override int GetFaceCameraWindowY()
    {
        // The caller's Y and the preview's Y are mirrored against Screen.height. On a
        // 1080-pixel-high screen, a preview Y of 1000 reads as 80, and SetFaceCameraWindowY(80)
        // stores 1000.
        return (null != NicoNico.SharedInstance.Camera) ? (int)(Screen.height - NicoNico.SharedInstance.Camera.PreviewPositionY) : 0;
    }

    public override void SetFaceCameraWindowY(int screenY)
    {
        if (null != NicoNico.SharedInstance.Camera) {
            NicoNico.SharedInstance.Camera.PreviewPositionY = (float)(Screen.height - screenY);
        }
    }

    public override int GetFaceCameraWindowWidth()
    {
        return (null != NicoNico.SharedInstance.Camera) ? (int)NicoNico.SharedInstance.Camera.PreviewWidth : 0;
    }

    public override void SetFaceCameraWindowWidth(int w)
    {
        if (null != NicoNico.SharedInstance.Camera) {
            NicoNico.SharedInstance.Camera.PreviewWidth = (float)w;
        }
    }

    public override int GetFaceCameraWindowHeight()
    {
        return (null != NicoNico.SharedInstance.Camera) ? (int)NicoNico.SharedInstance.Camera.PreviewHeight : 0;
    }

    public override void SetFaceCameraWindowHeight(int h)
    {
        if (null != NicoNico.SharedInstance.Camera) {
            NicoNico.SharedInstance.Camera.PreviewHeight = (float)h;
        }
    }

    //--[callback]-----------------------
    public void OnStartRecording()
    {
        // A new recording always begins unpaused, so the local pause flag is cleared before
        // VideoHostingUtil is told.
        _isRecordingPaused = false;
        VideoHostingUtil.OnStartRecording();
    }

    public void OnFinishRecording()
    {
        VideoHostingUtil.OnFinishRecording();
    }

    public void OnPauseRecording()
    {
        VideoHostingUtil.OnPauseRecording();
    }

    public void OnResumeRecording()
    {
        VideoHostingUtil.OnResumeRecording();
    }

    public void OnStartUploadRecording()
    {
        VideoHostingUtil.OnStartUploadRecording();
    }

    public void OnFinishUploadRecording(string strVideoId, string strUrl)
    {
        VideoHostingUtil.OnFinishUploadRecording(strVideoId, strUrl);
    }

    public void OnReadyForPublishing(NicoNicoPublisher publisher)
    {
        // Seeds the remaining time here, so OnFinishPublishing has a value even if no time update
        // arrives before the end.
        _lastRemainingTime = publisher.RemainingTime;
        // After VideoHostingUtil is told, the publisher is started at once, with no further user
        // action.
        VideoHostingUtil.OnReadyForPublishing(publisher);

        // ここで自動開始する
        NicoNico.SharedInstance.Publisher.StartPublishing();
    }

    public void OnStartPublishing()
    {
        VideoHostingUtil.OnStartPublishing();
    }

    public void OnFinishPublishing()
    {
        // The broadcast counts as timed out when the last remaining time is zero or below; 0.0
        // gives true and 12.5 gives false. The reset afterwards keeps one session's value from
        // carrying into the next.
        bool isTimeover = (0.0f >= _lastRemainingTime);
        VideoHostingUtil.OnFinishPublishing(isTimeover);
        _lastRemainingTime = 0.0f;
    }

    public void OnPausePublishing()
    {
        VideoHostingUtil.OnPausePublishing();
    }

    public void OnUpdatePublishingTime(float elapsedTime, float remainingTime)
    {
        // Only the remaining time is kept; the elapsed time is not stored.
        _lastRemainingTime = remainingTime;
    }

    public void OnOpenedView()
    {
        VideoHostingUtil.OnOpenedView();
    }

    public void OnClosedView()
    {
        VideoHostingUtil.OnClosedView();
    }

    public void OnOpenedChildView()
    {
        VideoHostingUtil.OnOpenedChildView();
    }

    public void OnClosedChildView()
    {
        VideoHostingUtil.OnClosedChildView();
    }

    public void OnCameraStartedSession()
    {
        VideoHostingUtil.OnCameraStartedSession();
    }

    public void OnCameraStoppedSession()
    {
        VideoHostingUtil.OnCameraStoppedSession();
        // The flag is cleared before the restart, so a later stop does not trigger another
        // restart.
        if (_isReqRecCamersStart) {
            _isReqRecCamersStart = false;
            StartRecordingFaceCameraSession(_recCameraMode);
        }
    }

    public void OnError(NicoNico.Error error)
    {
        // Passes the error's domain, code, description and reason to VideoHostingUtil as separate
        // values.
        VideoHostingUtil.OnError(
            error.Domain,
            error.Code,
            error.Description,
            error.Reason
            );
    }

    /// <summary>
    /// Recording-side modes with explicit values 0 to 3; the type is private and holds state only
    /// inside this class.
    /// </summary>
    private enum RecCameraMode : int
    {
        Off = 0,
        CameraOnly = 1,
        MicrophoneOnly = 2,
        CameraAndMicrophone = 3,
    }
}
