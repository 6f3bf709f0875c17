/*
 * A MonoBehaviour component for one video site, with three groups of calls: recording (start,
 * stop, pause, resume, upload and watch), live publishing (start, stop, pause, resume, comments
 * and menu), and face camera, microphone and camera window settings, kept apart for recording and
 * publishing. Every command here does nothing and every query reports off, false or 0. An
 * unsupported site therefore looks idle to callers.
 */
using UnityEngine;

/// <summary>
/// One video hosting site behind <see cref="VideoHostingManager"/>. This base is a site that is not
/// supported: nothing records or publishes, every state reads as off and every request is ignored.
/// A supported site overrides what it offers.
/// </summary>
public abstract class VideoHostingImplBase : MonoBehaviour
{
	/// <summary>
	/// The Unity lifecycle hooks are empty, so an override loses nothing by not calling base.
	/// </summary>
	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>
	/// Callers can check this first; false here means no other call on this base has any effect.
	/// </summary>
	public virtual bool IsVideoHostingSupported()
	{
		return false;
	}

	public virtual void StartRecording()
	{
	}

	public virtual void StopRecording()
	{
	}

	public virtual void PauseRecording()
	{
	}

	public virtual void ResumeRecording()
	{
	}

	public virtual bool IsRecording()
	{
		return false;
	}

	public virtual bool IsRecordingPause()
	{
		return false;
	}

	public virtual bool HasRecordedData()
	{
		return false;
	}

	public virtual void UploadRecording()
	{
	}

	public virtual bool IsUploading()
	{
		return false;
	}

	public virtual void WatchRecording()
	{
	}

	public virtual void StartPublishing()
	{
	}

	public virtual void StopPublishing()
	{
	}

	public virtual void PausePublishing()
	{
	}

	public virtual void ResumePublishing()
	{
	}

	public virtual bool IsPublising()
	{
		return false;
	}

	public virtual bool IsPublishingPause()
	{
		return false;
	}

	public virtual void SetPublishingReceiveCommentEnable(bool isEnable)
	{
	}

	public virtual void ShowPublishingMenu()
	{
	}

	/// <summary>
	/// Camera and microphone switches and gain are set and read apart for recording and for
	/// publishing; this base keeps none of them, so the getters stay false or 0.
	/// </summary>
	public virtual void SetRecordingFaceCameraMicrophoneStatus(bool isEnableCamera, bool isEnableMicrophone)
	{
	}

	public virtual bool GetRecordingFaceCameraEnable()
	{
		return false;
	}

	public virtual bool GetRecordingMicrophoneEnable()
	{
		return false;
	}

	public virtual void SetRecordingMicrophoneGain(float gain)
	{
	}

	public virtual float GetRecordingMicrophoneGain()
	{
		return 0.0f;
	}

	public virtual void SetPublishingFaceCameraMicrophoneStatus(bool isEnableCamera, bool isEnalbeMicrophon)
	{
	}

	public virtual bool GetPublishingFaceCameraEnable()
	{
		return false;
	}

	public virtual bool GetPublishingMicrophoneEnable()
	{
		return false;
	}

	public virtual void SetPublishingMicrophoneGain(float gain)
	{
	}

	public virtual float GetPublishingMicrophoneGain()
	{
		return 0.0f;
	}

	public virtual void SetFaceCameraWindowVisible(bool isVisible)
	{
	}

	/// <summary>
	/// The face camera window's position and size are ints in screen terms; this base reports 0 for
	/// each and ignores every setter.
	/// </summary>
	public virtual int GetFaceCameraWindowX()
	{
		return 0;
	}

	public virtual void SetFaceCameraWindowX(int screenX)
	{
	}

	public virtual int GetFaceCameraWindowY()
	{
		return 0;
	}

	public virtual void SetFaceCameraWindowY(int screenY)
	{
	}

	public virtual int GetFaceCameraWindowWidth()
	{
		return 0;
	}

	public virtual void SetFaceCameraWindowWidth(int w)
	{
	}

	public virtual int GetFaceCameraWindowHeight()
	{
		return 0;
	}

	public virtual void SetFaceCameraWindowHeight(int h)
	{
	}
}
