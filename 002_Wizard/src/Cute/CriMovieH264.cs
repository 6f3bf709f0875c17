/*
 * Implements IMoviePlayer on a CriManaMovieController, reaching the movie through its player
 * member. It follows the same design as the CriManaPlayer version: a BitArray for USE and PLAY, a
 * load coroutine waiting for Ready, and a play coroutine that keeps the object at zero scale until
 * the movie shows, then stops on PlayEnd. Setting the path writes both the controller's moviePath
 * and the player's file through SetFile(null, path). Because IsReady is always true, Play never
 * waits for a pending preload. Seek position is not available here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Cute {
public class CriMovieH264 : MonoBehaviour, IMoviePlayer
{
	enum eFlag
	{
		USE,
		PLAY,

		MAX,
	}
	#region SERIALIZE
	[SerializeField] private CriManaMovieController	curCriManaPlayer;
	[SerializeField] private Renderer		renderer;
	#endregion


	private bool preLoadRequire = false;
	private System.Collections.BitArray flag = new System.Collections.BitArray( (int)eFlag.MAX );

	#region IMoviePlayerProtocol
	public bool IsUse   { get { return flag.Get( (int)eFlag.USE ); } }
	/// <summary>
	/// Always true, so the preload guard in Play never returns early and playback starts even
	/// before Prepare finishes.
	/// </summary>
	public bool IsReady { get { return true; } }
	public bool IsPlay  { get { return flag.Get( (int)eFlag.PLAY ); } }
	public bool IsStop  { get { return curCriManaPlayer.player.status == CriMana.Player.Status.Stop; } }
	public bool IsError { get { return curCriManaPlayer.player.status == CriMana.Player.Status.Error; } }
	public bool IsPause { get { return curCriManaPlayer.player.status == CriMana.Player.Status.Playing && curCriManaPlayer.player.IsPaused(); } }


	public void Init()
	{
		curCriManaPlayer.moviePath = string.Empty;
		// Clears the player's file as well as the controller's path, matching SetMoviePath.
		curCriManaPlayer.player.SetFile(null, string.Empty);
	}

	public float[] GetMovieRectInfo(){
		return new[]{ (float)curCriManaPlayer.player.movieInfo.width, (float)curCriManaPlayer.player.movieInfo.height };
	}

	public void SetMoviePath(string moviePath){
		this.curCriManaPlayer.moviePath = moviePath;
		this.curCriManaPlayer.player.SetFile(null, moviePath);
	}

	public void Load(string moviePath, Action finishCallback = null)
	{
		this.SetMoviePath(moviePath);
		this.preLoadRequire = true;
		StartCoroutine(loadCoroutine(finishCallback));
	}

	public void Play(Action finishCallback = null)
	{
		// This also cancels a running loadCoroutine, so a Load callback is skipped if Play comes
		// before Ready.
		StopAllCoroutines();

		if (!preLoadRequire) {curCriManaPlayer.player.Stop();}

		//先読みが途中から走ってるのはwait
		if(preLoadRequire && !this.IsReady)
			return;

		flag.Set((int)eFlag.PLAY, true);

		// This player starts playback with Start, where the CriManaPlayer version uses Play.
		curCriManaPlayer.player.Start();
		StartCoroutine(playCoroutine(finishCallback));
	}

	public void Stop()
	{
		this.transform.localScale = Vector3.zero;

		curCriManaPlayer.player.Stop();
		preLoadRequire = false;
		flag.SetAll(false);
	}

	public void SetPause( bool setPause )
	{
		curCriManaPlayer.player.Pause( setPause );
	}

	private IEnumerator loadCoroutine(Action finishCallback = null)
	{
		curCriManaPlayer.player.Stop();

		curCriManaPlayer.player.Prepare();

		//Ready待ち
		while(true){
			switch(curCriManaPlayer.player.status)
			{
			case CriMana.Player.Status.Ready:	//Readyになった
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
		while(curCriManaPlayer.player.status != CriMana.Player.Status.Playing || !renderer.material.name.Contains( "CriMana" ))
		{
			yield return null;
		}

		// Full scale is restored only after the status is Playing and the material name contains
		// "CriMana".
		this.transform.localScale = Vector3.one;


		while(true){
			switch(curCriManaPlayer.player.status)
			{
			case CriMana.Player.Status.Playing:
				{
				}break;
			case CriMana.Player.Status.PlayEnd:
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
		// True sets only USE; false clears both flags.
		if (isEnable)	{flag.Set( (int)eFlag.USE, true );}
		else			{flag.SetAll( false );}

		gameObject.SetActive( isEnable );
	}

	public void SetVolume(float volume)
	{
		curCriManaPlayer.player.SetVolume( volume );
	}

	public int GetSeekPosition()
	{
		// Always -1.
		return -1;
	}

	public int GetDuration(){

		if (this.curCriManaPlayer.player.movieInfo == null) {
			// With no movie info yet, -1 is returned instead of reading the frame count.
			return -1;
		}

		int total_frames = (int)curCriManaPlayer.player.movieInfo.totalFrames;
		uint frame_rate = curCriManaPlayer.player.movieInfo.framerateN / 1000;
		int result = -1;
		if (0 < frame_rate) {
			// Example: 905 frames at framerateN 30000 gives 30 fps and 30 whole seconds, so 30000;
			// below 1000 it returns -1.
			result = (total_frames / (int)frame_rate) * 1000;
		}
		return result;
	}

	public int GetCurrentSeekPercent(){

		if (this.curCriManaPlayer.player.movieInfo == null) {
			return -1;
		}

		int duration = GetDuration();
		if (duration == 0) {
			// Returns -1 rather than 0 here. Otherwise the position is always -1, so for any
			// duration above 100 the result -100 / duration truncates to 0.
			return -1;
		}
		return GetSeekPosition() * 100 / duration;
	}

	public void SeekTo(int seek){

		if (this.curCriManaPlayer.player.movieInfo == null) {
			return;
		}


		int framesPerSecond = (int)(curCriManaPlayer.player.movieInfo.framerateN / 1000);

		// 2000 ms at 30 fps gives frame 60.
		int currentPosition = (seek * framesPerSecond) / 1000;
		curCriManaPlayer.player.Stop();
		curCriManaPlayer.player.SetSeekPosition(currentPosition);
		// Restarts through the controller's Play, not player.Start as in Play above.
		curCriManaPlayer.Play();
	}

	#endregion IMoviePlayerProtocol
}
}
