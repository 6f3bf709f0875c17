// Stands in for the CRI Sofdec2 movie middleware's player (CriMana.Player) and the file binder its
// SetFile takes. Nothing is decoded or shown: the player keeps state and time. Prepare reads the
// header on the next frame (status Ready), Start plays from there (or prepares first), and after
// the movie's length of unscaled engine time it reads PlayEnd. No movie file can be read, so every
// movie has the same header (MovieLength seconds at 30 frames a second).
using UnityEngine;

public class CriFsBinder
{
}

namespace CriMana
{
	public class MovieInfo
	{
		public uint width = 1280;
		public uint height = 720;
		/// <summary>Frames in the movie.</summary>
		public uint totalFrames = (uint)(Player.MovieLength * 30f);
		/// <summary>Frame rate times 1000 (framerateN / framerateD frames a second).</summary>
		public uint framerateN = 30000;
		public uint framerateD = 1000;
	}

	public class Player
	{
		/// <summary>How long every movie plays, in seconds.</summary>
		public const float MovieLength = 10f;

		public enum Status
		{
			Stop,
			Dechead,
			WaitPrep,
			Prep,
			Ready,
			Playing,
			PlayEnd,
			Error,
			StopProcessing
		}

		private Status _status = Status.Stop;
		private int _readyFrame;
		private bool _startWhenReady;
		private bool _paused;
		private float _position;
		private float _lastClock;
		private int _seekFrame;

		public string moviePath { get; private set; }

		public bool loop { get; set; }

		public float volume { get; private set; } = 1f;

		/// <summary>The header of the prepared movie; null until the player has read one.</summary>
		public MovieInfo movieInfo { get; private set; }

		public Status status
		{
			get
			{
				Advance();
				return _status;
			}
		}

		public void SetFile(CriFsBinder binder, string moviePath)
		{
			this.moviePath = moviePath;
		}

		/// <summary>Reads the header; the status goes Dechead, then Ready on the next frame.</summary>
		public void Prepare()
		{
			if (_status != Status.Stop && _status != Status.PlayEnd && _status != Status.Error)
			{
				return;
			}
			if (string.IsNullOrEmpty(moviePath))
			{
				_status = Status.Error;
				return;
			}
			_status = Status.Dechead;
			_readyFrame = Time.frameCount + 1;
			_startWhenReady = false;
		}

		/// <summary>Plays from the seek position; prepares first if needed.</summary>
		public void Start()
		{
			Advance();
			if (_status == Status.Ready)
			{
				BeginPlaying();
				return;
			}
			if (_status == Status.Playing)
			{
				return;
			}
			Prepare();
			_startWhenReady = true;
		}

		public void Stop()
		{
			_status = Status.Stop;
			_paused = false;
			_startWhenReady = false;
			_position = 0f;
		}

		public void Pause(bool sw)
		{
			Advance();
			_paused = sw;
		}

		public bool IsPaused()
		{
			return _paused;
		}

		public void SetVolume(float volume)
		{
			this.volume = volume;
		}

		/// <summary>Sets the frame the next start plays from.</summary>
		public void SetSeekPosition(int frameNumber)
		{
			_seekFrame = Mathf.Max(0, frameNumber);
		}

		/// <summary>Playing time in microseconds.</summary>
		public long GetTime()
		{
			Advance();
			return (long)(_position * 1000000.0);
		}

		private void BeginPlaying()
		{
			_status = Status.Playing;
			_position = _seekFrame / 30f;
			_seekFrame = 0;
			_lastClock = Time.unscaledTime;
		}

		/// <summary>Brings the state up to the engine's current frame and time.</summary>
		private void Advance()
		{
			if (_status == Status.Dechead && Time.frameCount >= _readyFrame)
			{
				movieInfo = new MovieInfo();
				_status = Status.Ready;
				if (_startWhenReady)
				{
					_startWhenReady = false;
					BeginPlaying();
				}
			}
			if (_status != Status.Playing)
			{
				return;
			}
			float now = Time.unscaledTime;
			if (!_paused)
			{
				_position += now - _lastClock;
			}
			_lastClock = now;
			if (_position >= MovieLength)
			{
				if (loop)
				{
					_position %= MovieLength;
				}
				else
				{
					_position = MovieLength;
					_status = Status.PlayEnd;
				}
			}
		}
	}
}
