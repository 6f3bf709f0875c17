/*
 * Implements IMoviePlayer on top of a serialized CriManaPlayer and Renderer, with a two-bit
 * BitArray for the USE and PLAY flags. Load sets the path, sets preLoadRequire and starts
 * loadCoroutine, which stops the player, drops its texture, prepares it and waits each frame for
 * Ready before calling its callback. Play cancels all running coroutines, returns early if a
 * preload has not reached Ready, and otherwise starts playback and playCoroutine. That coroutine
 * keeps the object at zero scale until the movie shows, then calls Stop and the callback on
 * PlayEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Cute {
public class CriMovie : MonoBehaviour, IMoviePlayer
{
	enum eFlag
	{
		USE,
		PLAY,

		MAX,
	}
	#region SERIALIZE
	[SerializeField] private CriManaPlayer	curCriManaPlayer;
	[SerializeField] private Renderer		renderer;
	#endregion


	private bool preLoadRequire = false;
	/// <summary>
	/// Holds MAX bits, one per flag, indexed by the eFlag values.
	/// </summary>
	private System.Collections.BitArray flag = new System.Collections.BitArray( (int)eFlag.MAX );

	#region IMoviePlayerProtocol
	public bool IsUse   { get { return flag.Get( (int)eFlag.USE ); } }
	public bool IsReady { get { return curCriManaPlayer.status == CriManaPlayer.Status.Ready; } }
	public bool IsPlay  { get { return flag.Get( (int)eFlag.PLAY ); } }
	public bool IsStop  { get { return curCriManaPlayer.status == CriManaPlayer.Status.Stop; } }
	public bool IsError { get { return curCriManaPlayer.status == CriManaPlayer.Status.Error; } }
	/// <summary>
	/// A paused movie keeps status Playing, so both checks are needed.
	/// </summary>
	public bool IsPause { get { return curCriManaPlayer.status == CriManaPlayer.Status.Playing && curCriManaPlayer.IsPaused(); } }


	public void Init()
	{
		curCriManaPlayer.moviePath = string.Empty;
	}

	public float[] GetMovieRectInfo(){
		return new[]{ (float)curCriManaPlayer.movieInfo.width, (float)curCriManaPlayer.movieInfo.height };
	}

	public void SetMoviePath(string moviePath){
		curCriManaPlayer.moviePath = moviePath;
	}

	public void Load(string moviePath, Action finishCallback = null)
	{
		this.SetMoviePath(moviePath);
		this.preLoadRequire = true;
		StartCoroutine(loadCoroutine(finishCallback));
	}

	public void Play(Action finishCallback = null)
	{
		// This also cancels a pending loadCoroutine, so its finish callback is not called once
		// Play runs.
		StopAllCoroutines();

		// Without a preload, the player is stopped first so playback restarts from the Stop state.
		if (!preLoadRequire) {curCriManaPlayer.Stop();}

		//先読みが途中から走ってるのはwait
		if(preLoadRequire && !this.IsReady)
			return;

		flag.Set((int)eFlag.PLAY, true);

		curCriManaPlayer.Play();
		StartCoroutine(playCoroutine(finishCallback));
	}

	public void Stop()
	{
		// Zero scale hides the movie until playCoroutine shows it again at full scale.
		this.transform.localScale = Vector3.zero;

		curCriManaPlayer.Stop();
		preLoadRequire = false;
		flag.SetAll(false);
	}

	public void SetPause( bool setPause )
	{
		curCriManaPlayer.Pause( setPause );
	}

	private IEnumerator loadCoroutine(Action finishCallback = null)
	{
		curCriManaPlayer.Stop();
		// The old texture is dropped before Prepare, so the previous movie's frame is not reused.
		curCriManaPlayer.DestroyTexture();

		curCriManaPlayer.Prepare();

		//Ready待ち
		while(true){
			switch(curCriManaPlayer.status)
			{
				case CriManaPlayer.Status.Ready:	//Readyになった
				{
					if (finishCallback != null) {finishCallback();}
					yield break;
				}
			}
			yield return null;
		}
	}

	private IEnumerator playCoroutine(Action finishCallback = null)
	{
		// The object stays at zero scale until the status is Playing and the renderer's material
		// name contains "CriMana".
		while(curCriManaPlayer.status != CriManaPlayer.Status.Playing || !renderer.material.name.Contains( "CriMana" ))
		{
			yield return null;
		}

		this.transform.localScale = Vector3.one;


		while(true){
			switch(curCriManaPlayer.status)
			{
				case CriManaPlayer.Status.Playing:
				{
				}break;
				case CriManaPlayer.Status.PlayEnd:
				{
					this.Stop();
					if (finishCallback != null) {finishCallback();}
					yield break;
				}
			}
			yield return null;
		}
	}

	private void setEnable(bool isEnable)
	{
		// True sets only USE; false clears every flag, including PLAY.
		if (isEnable)	{flag.Set( (int)eFlag.USE, true );}
		else			{flag.SetAll( false );}

		gameObject.SetActive( isEnable );
	}

	public void SetVolume(float volume)
	{
		curCriManaPlayer.volume = volume;
	}

	public int GetSeekPosition()
	{
		return (int)(curCriManaPlayer.GetTime() / 1000L);
	}

	public int GetDuration()
	{
		int total_frames = (int)curCriManaPlayer.movieInfo.total_frames;
		uint frame_rate = curCriManaPlayer.movieInfo.framerate_n / 1000;
		int result = -1;
		if (0 < frame_rate) {
			// Example: 905 frames at framerate_n 30000 gives 30 fps, so 30 whole seconds, returned
			// as 30000; below 1000 it returns -1.
			result = (total_frames / (int)frame_rate) * 1000;
		}
		return result;
	}

	public int GetCurrentSeekPercent(){
		int duration = GetDuration();
		if (duration == 0) {
			return 0;
		}
		return GetSeekPosition() * 100 / duration;
	}

	public void SeekTo(int seek){

		int framesPerSecond = (int)(curCriManaPlayer.movieInfo.framerate_n / 1000);

		// Milliseconds to frames, e.g. 2000 ms at 30 fps gives frame 60; the player is stopped
		// before seeking, then restarted.
		int currentPosition = (seek * framesPerSecond) / 1000;
		curCriManaPlayer.Stop();
		curCriManaPlayer.SetSeekPosition(currentPosition);
		curCriManaPlayer.Play();
	}

	#endregion IMoviePlayerProtocol
}
}
