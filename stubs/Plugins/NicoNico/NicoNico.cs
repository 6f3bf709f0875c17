// Stands in for the live broadcast and recording SDK of the video site (NicoNico, its publisher
// and its face camera). No video site is reached: the stand-in accepts every request, records and
// logs it (recordings, uploads, broadcasts) and answers with the SDK's events at once, so the game's HUD
// follows the states. The publish and upload views of the SDK are not shown; opening one counts as
// the user's confirming it.
using System;
using System.Collections.Generic;

public class NicoNico
{
	public enum VideoCategory
	{
		Game,
	}

	/// <summary>An error the SDK reports.</summary>
	public class Error
	{
		public string Domain;
		public int Code;
		public string Description;
		public string Reason;
	}

	/// <summary>One upload the SDK was asked to post.</summary>
	public class Upload
	{
		public VideoCategory Category;
		public string Title;
		public string Description;
		public List<string> Tags = new List<string>();
		public string VideoId;
	}

	/// <summary>Length of one broadcast slot, in seconds.</summary>
	public const float PUBLISH_TIME_LIMIT = 1800f;

	private static NicoNico s_sharedInstance;

	private int _uploadCount;

	public static NicoNico SharedInstance
	{
		get
		{
			if (s_sharedInstance == null)
			{
				s_sharedInstance = new NicoNico();
			}
			return s_sharedInstance;
		}
	}

#pragma warning disable CS0067
	/// <summary>An error of the service; nothing fails here, so it is never raised.</summary>
	public event Action<Error> FailedError;
#pragma warning restore CS0067
	public event Action StartedRecording;
	public event Action StoppedRecording;
	public event Action PausedRecording;
	public event Action ResumedRecording;
	public event Action StartedUploading;
	public event Action<string, string> FinishedUploading;
	public event Action<NicoNicoPublisher> ReadyForPublishing;
	public event Action StartedPublishing;
	public event Action StoppedPublishing;
	public event Action PausedPublishing;
#pragma warning disable CS0067
	/// <summary>Elapsed and remaining time of a broadcast; no clock runs here, so it is never raised.</summary>
	public event Action<float, float> UpdatePublishTimes;
#pragma warning restore CS0067
	public event Action OpenedView;
	public event Action ClosedView;
	public event Action OpenedChildView;
	public event Action ClosedChildView;
	public event Action CameraStartedSession;
	public event Action CameraStoppedSession;

	private NicoNico()
	{
		Camera = new NicoNicoCamera(this);
	}

	/// <summary>Whether the service can be used on this machine.</summary>
	public bool IsEnabled
	{
		get { return true; }
	}

	public NicoNicoCamera Camera { get; private set; }

	/// <summary>The broadcast made ready by the last publish view; null before any.</summary>
	public NicoNicoPublisher Publisher { get; private set; }

	public bool IsRecording { get; private set; }

	public bool IsRecordingPaused { get; private set; }

	public bool HasRecordedMovie { get; private set; }

	public bool IsUploading { get; private set; }

	/// <summary>Every upload posted, oldest first.</summary>
	public List<Upload> Uploads { get; } = new List<Upload>();

	/// <summary>How often the publish menu was asked for.</summary>
	public int PublishMenuCount { get; private set; }

	/// <summary>How often the portal view was asked for.</summary>
	public int PortalViewCount { get; private set; }

	public void StartRecording()
	{
		if (IsRecording)
		{
			return;
		}
		IsRecording = true;
		IsRecordingPaused = false;
		HasRecordedMovie = false;
		UnityEngine.Debug.Log("[NicoNico] recording started");
		StartedRecording?.Invoke();
	}

	public void StopRecording()
	{
		if (!IsRecording)
		{
			return;
		}
		IsRecording = false;
		IsRecordingPaused = false;
		HasRecordedMovie = true;
		UnityEngine.Debug.Log("[NicoNico] recording stopped");
		StoppedRecording?.Invoke();
	}

	public void PauseRecording()
	{
		if (!IsRecording || IsRecordingPaused)
		{
			return;
		}
		IsRecordingPaused = true;
		PausedRecording?.Invoke();
	}

	public void ResumeRecording()
	{
		if (!IsRecording || !IsRecordingPaused)
		{
			return;
		}
		IsRecordingPaused = false;
		ResumedRecording?.Invoke();
	}

	/// <summary>
	/// Opens the upload view of the recorded movie; it is posted at once and the view closes.
	/// False when there is no recorded movie or an upload runs.
	/// </summary>
	public bool ShowUploadView(VideoCategory category, string title, string description, List<string> tagsEditable, List<string> tagsUnEditable)
	{
		if (!HasRecordedMovie || IsUploading)
		{
			return false;
		}
		OpenedView?.Invoke();
		Upload upload = new Upload { Category = category, Title = title, Description = description };
		if (tagsEditable != null)
		{
			upload.Tags.AddRange(tagsEditable);
		}
		if (tagsUnEditable != null)
		{
			upload.Tags.AddRange(tagsUnEditable);
		}
		IsUploading = true;
		StartedUploading?.Invoke();
		upload.VideoId = "sm" + (++_uploadCount);
		Uploads.Add(upload);
		UnityEngine.Debug.Log("[NicoNico] uploaded " + upload.VideoId + ": " + title);
		IsUploading = false;
		HasRecordedMovie = false;
		FinishedUploading?.Invoke(upload.VideoId, string.Empty);
		ClosedView?.Invoke();
		return true;
	}

	/// <summary>Opens the portal view (the site's page of the game); it closes at once.</summary>
	public bool ShowPortalView(string imagePath, string title, string description, List<string> tags)
	{
		PortalViewCount++;
		OpenedView?.Invoke();
		ClosedView?.Invoke();
		return true;
	}

	/// <summary>
	/// Opens the publish view; confirming it makes a new broadcast ready (ReadyForPublishing).
	/// False while a broadcast runs.
	/// </summary>
	public bool ShowPublishView(string title, string description, List<string> tags)
	{
		if (Publisher != null && Publisher.IsPublishing)
		{
			return false;
		}
		Publisher = new NicoNicoPublisher(this, title, description, tags);
		ReadyForPublishing?.Invoke(Publisher);
		return true;
	}

	/// <summary>Opens the publish menu of a running broadcast (a child view); it closes at once.</summary>
	public void ShowPublishMenu()
	{
		PublishMenuCount++;
		OpenedChildView?.Invoke();
		ClosedChildView?.Invoke();
	}

	internal void RaiseStartedPublishing()
	{
		StartedPublishing?.Invoke();
	}

	internal void RaiseStoppedPublishing()
	{
		StoppedPublishing?.Invoke();
	}

	internal void RaisePausedPublishing()
	{
		PausedPublishing?.Invoke();
	}

	internal void RaiseCameraStartedSession()
	{
		CameraStartedSession?.Invoke();
	}

	internal void RaiseCameraStoppedSession()
	{
		CameraStoppedSession?.Invoke();
	}
}
