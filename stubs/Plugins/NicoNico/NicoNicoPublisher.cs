// Stands in for the live broadcast SDK's publisher (one broadcast of the video site) and its face
// camera. Nothing is sent or captured: the publisher keeps the broadcast's state (publishing,
// paused, camera mode, gain, comments) and raises the SDK's events on its NicoNico.
using System.Collections.Generic;

public class NicoNicoPublisher
{
	public enum CameraMode
	{
		None,
		CameraOnly,
		MicrophoneOnly,
		CameraAndMicrophone,
	}

	private readonly NicoNico _owner;

	internal NicoNicoPublisher(NicoNico owner, string title, string description, List<string> tags)
	{
		_owner = owner;
		Title = title;
		Description = description;
		Tags = tags != null ? new List<string>(tags) : new List<string>();
		RemainingTime = NicoNico.PUBLISH_TIME_LIMIT;
		IsCommentVisible = true;
	}

	public string Title { get; private set; }

	public string Description { get; private set; }

	public List<string> Tags { get; private set; }

	public bool IsPublishing { get; private set; }

	public bool IsPaused { get; private set; }

	public bool IsCommentVisible { get; set; }

	public CameraMode PublishCameraMode { get; set; }

	public float MicrophoneGain { get; set; }

	/// <summary>Seconds left of the broadcast slot.</summary>
	public float RemainingTime { get; private set; }

	/// <summary>Starts the broadcast, or resumes a paused one.</summary>
	public bool StartPublishing()
	{
		if (IsPublishing && !IsPaused)
		{
			return false;
		}
		IsPublishing = true;
		IsPaused = false;
		UnityEngine.Debug.Log("[NicoNico] broadcast started");
		_owner.RaiseStartedPublishing();
		return true;
	}

	public bool PausePublishing()
	{
		if (!IsPublishing || IsPaused)
		{
			return false;
		}
		IsPaused = true;
		_owner.RaisePausedPublishing();
		return true;
	}

	public bool StopPublishing()
	{
		if (!IsPublishing)
		{
			return false;
		}
		IsPublishing = false;
		IsPaused = false;
		UnityEngine.Debug.Log("[NicoNico] broadcast stopped");
		_owner.RaiseStoppedPublishing();
		return true;
	}
}

/// <summary>The SDK's face camera and microphone; no device is opened.</summary>
public class NicoNicoCamera
{
	private readonly NicoNico _owner;

	internal NicoNicoCamera(NicoNico owner)
	{
		_owner = owner;
	}

	public bool IsRunning { get; private set; }

	public bool IsMicrophoneMuted { get; set; }

	public bool IsAudioOnly { get; set; }

	public float MicrophoneGain { get; set; }

	public bool IsPreviewVisible { get; set; }

	public float PreviewPositionX { get; set; }

	public float PreviewPositionY { get; set; }

	public float PreviewWidth { get; set; }

	public float PreviewHeight { get; set; }

	public void StartSession()
	{
		if (IsRunning)
		{
			return;
		}
		IsRunning = true;
		_owner.RaiseCameraStartedSession();
	}

	public void StopSession()
	{
		if (!IsRunning)
		{
			return;
		}
		IsRunning = false;
		_owner.RaiseCameraStoppedSession();
	}
}
