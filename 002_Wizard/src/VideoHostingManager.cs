using UnityEngine;

/// <summary>
/// The game's entry to live broadcasting and recording. It lives on an object of the game's
/// scene and hands every request to the implementation of the video hosting site in use: the
/// NicoNico site where its SDK is enabled, else the implementation that supports nothing.
/// </summary>
public class VideoHostingManager : SingletonMonoBehaviour<VideoHostingManager>
{
	private VideoHostingImplBase _impl;

	/// <summary>The site implementation, added to this object on first use.</summary>
	private VideoHostingImplBase Impl
	{
		get
		{
			if (_impl == null)
			{
				if (NicoNico.SharedInstance.IsEnabled)
				{
					_impl = gameObject.AddComponent<VideoHostingImplNicoNico>();
				}
				else
				{
					_impl = gameObject.AddComponent<VideoHostingImplNull>();
				}
			}
			return _impl;
		}
	}

	private void Start()
	{
		// Made at start, so the site's events reach the game before the first request.
		VideoHostingImplBase impl = Impl;
	}

	public bool IsVideoHostingSupported()
	{
		return Impl.IsVideoHostingSupported();
	}

	public void StartRecording()
	{
		Impl.StartRecording();
	}

	public void StopRecording()
	{
		Impl.StopRecording();
	}

	public void PauseRecording()
	{
		Impl.PauseRecording();
	}

	public void ResumeRecording()
	{
		Impl.ResumeRecording();
	}

	public bool IsRecording()
	{
		return Impl.IsRecording();
	}

	public bool IsRecordingPause()
	{
		return Impl.IsRecordingPause();
	}

	public bool HasRecordedData()
	{
		return Impl.HasRecordedData();
	}

	public void UploadRecording()
	{
		Impl.UploadRecording();
	}

	public bool IsUploading()
	{
		return Impl.IsUploading();
	}

	public void StartPublishing()
	{
		Impl.StartPublishing();
	}

	public void StopPublishing()
	{
		Impl.StopPublishing();
	}

	public void PausePublishing()
	{
		Impl.PausePublishing();
	}

	public void ResumePublishing()
	{
		Impl.ResumePublishing();
	}

	public bool IsPublising()
	{
		return Impl.IsPublising();
	}

	public bool IsPublishingPause()
	{
		return Impl.IsPublishingPause();
	}

	public void ShowPublishingMenu()
	{
		Impl.ShowPublishingMenu();
	}

	public void SetRecordingFaceCameraMicrophoneStatus(bool isEnableCamera, bool isEnableMicrophone)
	{
		Impl.SetRecordingFaceCameraMicrophoneStatus(isEnableCamera, isEnableMicrophone);
	}

	public void SetRecordingMicrophoneGain(float gain)
	{
		Impl.SetRecordingMicrophoneGain(gain);
	}

	public void SetPublishingFaceCameraMicrophoneStatus(bool isEnableCamera, bool isEnableMicrophone)
	{
		Impl.SetPublishingFaceCameraMicrophoneStatus(isEnableCamera, isEnableMicrophone);
	}

	public bool GetPublishingFaceCameraEnable()
	{
		return Impl.GetPublishingFaceCameraEnable();
	}

	public bool GetPublishingMicrophoneEnable()
	{
		return Impl.GetPublishingMicrophoneEnable();
	}

	public void SetFaceCameraWindowVisible(bool isVisible)
	{
		Impl.SetFaceCameraWindowVisible(isVisible);
	}
}
