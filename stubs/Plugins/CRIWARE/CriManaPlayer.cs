// Stands in for the CRI Sofdec2 movie middleware's older movie component (CriManaPlayer). Nothing
// is shown: it keeps state and time like CriMana.Player (the same fixed movie header and length),
// and while playing gives the renderer on its object a material named after the middleware.
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Dechead,
		WaitPrep,
		Prep,
		Ready,
		Playing,
		PlayEnd,
		Error
	}

	public class MovieInfo
	{
		public uint width;
		public uint height;
		public uint total_frames;
		/// <summary>Frame rate times 1000.</summary>
		public uint framerate_n;
		public uint framerate_d;
	}

	private readonly CriMana.Player _player = new CriMana.Player();
	private MovieInfo _movieInfo;

	public string moviePath;
	public bool loop;
	public float volume = 1f;

	public Status status
	{
		get
		{
			var value = _player.status;
			return value == CriMana.Player.Status.StopProcessing ? Status.Stop : (Status)(int)value;
		}
	}

	/// <summary>The movie's header; the same fixed values for every movie.</summary>
	public MovieInfo movieInfo
	{
		get
		{
			if (_movieInfo == null)
			{
				var info = new CriMana.MovieInfo();
				_movieInfo = new MovieInfo
				{
					width = info.width,
					height = info.height,
					total_frames = info.totalFrames,
					framerate_n = info.framerateN,
					framerate_d = info.framerateD
				};
			}
			return _movieInfo;
		}
	}

	public Status GetStatus()
	{
		return status;
	}

	public void Prepare()
	{
		_player.SetFile(null, moviePath);
		_player.Prepare();
	}

	public void Play()
	{
		_player.SetFile(null, moviePath);
		_player.loop = loop;
		_player.SetVolume(volume);
		_player.Start();
	}

	public void Stop()
	{
		_player.Stop();
	}

	public void Pause(bool sw)
	{
		_player.Pause(sw);
	}

	public bool IsPaused()
	{
		return _player.IsPaused();
	}

	/// <summary>Playing time in microseconds.</summary>
	public long GetTime()
	{
		return _player.GetTime();
	}

	public void SetSeekPosition(int frameNumber)
	{
		_player.SetSeekPosition(frameNumber);
	}

	/// <summary>Frees the movie texture; there is none to free.</summary>
	public void DestroyTexture()
	{
	}

	private void Update()
	{
		if (status == Status.Playing)
		{
			CriManaMaterial.Apply(gameObject);
		}
	}
}
