/*
 * Shares text to Twitter. Each public entry point first gets an image written under one fixed file
 * name and waits until that file exists. It then shows a confirmation dialog whose button opens
 * the tweet intent URL in a browser. The image comes from a screenshot capture, from a downloaded
 * URL, or from deck image bytes returned by a server task. Every path shows a centered loading
 * indicator and closes it on success or failure, and waits end after TIMEOUT seconds with an error
 * dialog. OnResult turns a result string from the Android side into a success or failure dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Wizard;

public class Twitter : MonoBehaviour
{
    private const string UNITY_CLASS = "com.unity3d.player.UnityPlayer";
    private const string UNITY_ACTIVITY = "currentActivity";
    /// <summary>
    /// Placeholders 0, 1 and 2 receive the URL-escaped text, link and tags in MakeIntentUrl.
    /// </summary>
    private const string TWITTER_URL = "http://twitter.com/intent/tweet?text={0}&url={1}&hashtags={2}";
    private const string SAVED_IMAGE_NAME = "image_saved.png";
    private const int ERROR_CODE_UNKNOWN = 102;

    /// <summary>
    /// OnResult compares this with the second comma-separated field of its result string and
    /// ignores results that carry another code.
    /// </summary>
    public const int REQUEST_CODE = 555;

    /// <summary>
    /// Seconds allowed for a download, or for the image file to appear, before giving up.
    /// </summary>
    private const float TIMEOUT = 20f;

    /// <summary>
    /// Start assigns this name to the GameObject, so it has the same name however it was created.
    /// </summary>
    private const string OBJECT_NAME = "TwitterShareObject";

	/// <summary>
	/// Holds the deck image request from TweetDataFromPortal until GetImageResponse reads its bytes
	/// and message, then clears it.
	/// </summary>
	Wizard.GenerateDeckImageTask _task;

    void Start()
    {
        name = OBJECT_NAME;
    }

    /// <summary>
    /// 現在のスクリーンショットをTwitterへ投稿しする。
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <param name="url">URL</param>
    /// <param name="tags">タグ(カンマくぎり)</param>
    public void TweetWithScreenshot(string text, string url, string tags)
    {
		// The screenshot is written later in the frame rather than at once, so the file is polled
		// for below instead of being used immediately.
		Application.CaptureScreenshot(SAVED_IMAGE_NAME);
        string imageFilename = Twitter.GetImagePath();

        UIManager.GetInstance().createInSceneCenterLoading( true, false, true );

        // On success the dialog is shown and the loading indicator closed; on failure the
        // indicator is closed and an error dialog shown.
        StartCoroutine(CheckFileExistsAndExecute(
            () =>
            {
                Post(text, url, tags, imageFilename);
                UIManager.GetInstance().closeInSceneCenterLoading( true );
            },
            imageFilename,
            delegate( bool isTimeout )
            {
                CloseLoadingAndShowErrorDialog( isTimeout );
            }));
    }

    /// <summary>
    /// 指定した画像をダウンロードして、シェア。
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <param name="url">URL</param>
    /// <param name="tags">タグ(カンマくぎり)</param>
    /// <param name="imageUrl">画像のURL</param>
    /// <param name="callback">成功時のcallback</param>
    public void TweetWithDownloadImage(string text, string url, string tags, string imageUrl, System.Action callback = null)
    {
        // This is the same fixed file name the screenshot uses, so each download overwrites any
        // earlier image.
        string imageFilename = Twitter.GetImagePath();

        UIManager.GetInstance().createInSceneCenterLoading( true, false, true );

        // Runs only after DownloadImage has written the file; it then polls like the screenshot
        // path and calls the optional callback only on success.
        System.Action doneAction = () =>
        {
            StartCoroutine(CheckFileExistsAndExecute(
                () =>
                {
                    Post(text, url, tags, imageFilename);
                    UIManager.GetInstance().closeInSceneCenterLoading( true );
                    if( callback != null ) callback();
                },
                imageFilename, 
                delegate( bool isTimeout )
                {
                    CloseLoadingAndShowErrorDialog( isTimeout );
                }));
        };
        // The error handler is passed directly, and DownloadImage tells it whether the failure was
        // a timeout.
        StartCoroutine(DownloadImage(imageUrl, imageFilename, doneAction, CloseLoadingAndShowErrorDialog));
    }

    private static string MakeIntentUrl(string text, string url, string tags)
    {
        return string.Format(TWITTER_URL, WWW.EscapeURL(text), WWW.EscapeURL(url), WWW.EscapeURL(tags));
    }

    private static string FormatText(string text, string url, string tags)
    {
        if (!string.IsNullOrEmpty(url))
        {
            text += (" " + url);
        }
        
        if(!string.IsNullOrEmpty(tags))
        {
            string[] tag_list = tags.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string tag in tag_list)
            {
                text += (" #" + tag);
            }
        }
        return text;
    }

	private void ShowDialogUrl( string text, string url, string tags )
	{
		// The back-key flag is saved and forced on while the dialog is open, and OnClose restores
		// the saved value.
		bool isBackkey = GameMgr.InputMgrIns().isBackKeyEnable;
		GameMgr.InputMgrIns().isBackKeyEnable = true;
		var systemText = Wizard.Data.SystemText;
		var dialog = UIManager.GetInstance().CreateDialogClose( false );
		dialog.SetTitleLabel( systemText.Get(	"Card_0161" ) ); // シェア
		dialog.SetText( systemText.Get(	"Common_0208" ), false ); // ブラウザを開いてもよろしいでしょうか？
		dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
		dialog.SetButtonText( systemText.Get( "Dia_Web_001_Button" ), null, null ); // ブラウザで開く
		dialog.onPushButton1 = () =>
		{
			// Only the first button opens the intent URL; the cancel button just closes the
			// dialog.
			Application.OpenURL( MakeIntentUrl( text, url, tags ) );
		};
		dialog.OnClose = () =>
		{
			GameMgr.InputMgrIns().isBackKeyEnable = isBackkey;
		};
	}

	private void Post(string text, string url, string tags, string imageFilename)
	{
		ShowDialogUrl( text, url, tags );
	}

    /// <summary>
    /// 指定したURLの画像をダウンロードして、指定したパスに保存する。
    /// ダウンロードに失敗したらshowErrorする。
    /// </summary>
    /// <param name="url"></param>
    /// <param name="filename">保存するFile名</param>
    /// <param name="action">成功時に行う処理</param>
    /// <param name="onError">エラー発生時の処理 引数はTimeoutの有無</param>
    /// <returns></returns>
    IEnumerator DownloadImage(string url, string filename, System.Action action, System.Action<bool> onError)
    {
        using (WWW www = new WWW(url))
        {

            // Yielding the WWW suspends until the request finishes, so the polling loop below
            // usually finds isDone already true.
            yield return www;
            
            bool isDowloadTimeout = false;
            float startDownloadTime = Time.time;;
            while( !www.isDone && isDowloadTimeout == false)
            {
                // Time.time is scaled game time; with timeScale at 0 it does not advance and this
                // timeout cannot fire.
                isDowloadTimeout = ( Time.time - startDownloadTime > Twitter.TIMEOUT );
                yield return null; 
            }

            // onError receives true only when the loop above timed out, and false for a reported
            // download error.
            if (www.error != null || isDowloadTimeout )
            {
                onError( isDowloadTimeout );
                www.Dispose();
            }
            else
            {
                // The download is decoded into a new texture and re-encoded as PNG, and the
                // temporary texture is destroyed before the bytes are written over the fixed file
                // name.
                var tex = new Texture2D(www.texture.width, www.texture.height);
                www.LoadImageIntoTexture(tex);
                www.Dispose();
            
                var bytes = tex.EncodeToPNG();
                Destroy(tex);
                System.IO.File.WriteAllBytes(filename, bytes);

                action();
            }
        }
    }

    // ファイルが存在するか、Timeoutかまで待つ処理
    private IEnumerator CheckFileExistsAndExecute(System.Action onFileExists, string filePath, System.Action<bool> onError )
    {
        bool isFileTimeout = false;
        float startWaitTime = Time.time;
        // Polls once per frame until the file appears or more than TIMEOUT seconds have passed.
        while( !File.Exists( filePath ) && isFileTimeout == false )
        {
            isFileTimeout = ( Time.time - startWaitTime > Twitter.TIMEOUT );
            yield return null;
        }
        
        // Existence is checked again after the loop, so a timeout here reaches onError with false
        // and shows the generic error rather than the timeout message.
        if( File.Exists( filePath ) ) onFileExists();
        else onError( false );

        yield break;
    }

    /// <summary>
    /// Returns only the fixed file name, which System.IO resolves against the process's current
    /// directory.
    /// </summary>
    private static string GetImagePath()
    {
		string path = string.Empty;
        path += SAVED_IMAGE_NAME;
        return path;
    }


    private void CloseLoadingAndShowErrorDialog( bool isTimeout )
    {
        UIManager.GetInstance().closeInSceneCenterLoading( true );
        
        // True arrives only from DownloadImage's timeout; every other failure shows
        // ERROR_CODE_UNKNOWN.
        if( isTimeout )
        {
            Wizard.ErrorDialog.Dialog.Create( "TIMEOUT_NORETRY" );
        }
        else
        {
            Wizard.ErrorDialog.Dialog.Create( ERROR_CODE_UNKNOWN );
        }
    }

	/// <summary>
	/// Two chained requests: a maintenance check runs first, and its callback, which does not
	/// inspect the result code, starts the deck image task with the clan, submit type and card ids.
	/// </summary>
	public void TweetDataFromPortal( int[] cardIds, CardBasePrm.ClanType clan, Wizard.GenerateDeckCodeTask.SubmitDeckType submitType )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		UIManager.GetInstance().createInSceneCenterLoading( false, false, true );
		System.Action<Cute.NetworkTask.ResultCode> maintenance_cb = delegate(Cute.NetworkTask.ResultCode r)
		{
			_task = new Wizard.GenerateDeckImageTask();
			_task.SetParameter( (int)clan, submitType, cardIds );
			StartCoroutine( ToolboxGame.NetworkManager.Connect( _task, GetImageResponse, null, null, false, false, true) );
		};
		var maintenance = new Wizard.GenerateDeckImageMaintenanceTask();
		StartCoroutine( ToolboxGame.NetworkManager.Connect( maintenance, maintenance_cb, null, null, true, false, true) );
	}

	void GetImageResponse( Cute.NetworkTask.ResultCode error )
	{
		string imageFilename = Twitter.GetImagePath();
		// The bytes are written synchronously, so the existence check below normally succeeds on
		// its first pass; _task is cleared only after its message has been copied.
		System.IO.File.WriteAllBytes( imageFilename, _task.ImageBytes );
		string text = _task.TwitterMessage;
		_task = null;
		StartCoroutine(CheckFileExistsAndExecute(
			() =>
		{
			// No link or hashtags are added, so the server-provided message is the whole text.
			Post( text, string.Empty, string.Empty, imageFilename );
			UIManager.GetInstance().closeInSceneCenterLoading( true );
		},
			imageFilename,
			delegate( bool isTimeout )
				{
				CloseLoadingAndShowErrorDialog( isTimeout );
			}
		) );
	}

    /// <summary>
    /// Expects "status" or "status,requestCode". Example: "1,555" shows the success text, "0,555"
    /// shows the failure text, and "1,123" returns early.
    /// </summary>
    public void OnResult(string result)
    {
        // Android用。投稿したかどうかのresultに関する処理
        bool isBackkey = GameMgr.InputMgrIns().isBackKeyEnable;
        GameMgr.InputMgrIns().isBackKeyEnable = true;
		var dialog = UIManager.GetInstance().CreateDialogClose( false );
		dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
		var systemText = Wizard.Data.SystemText;
		dialog.SetTitleLabel( systemText.Get(	"Dia_Share_005" ) ); // シェア
		string[] resultWord = result.Split(',');

		// A non-numeric field makes int.Parse throw FormatException.
		if( resultWord.Length > 1 && int.Parse(resultWord[ 1 ]) != Twitter.REQUEST_CODE ) return;
		
		if (int.Parse(resultWord[0]) == 1)
		{
            dialog.SetText( systemText.Get( "Dia_Share_001" ), false );
		}
		else
		{
			dialog.SetText(systemText.Get("Dia_Share_002"), false);
		}
		dialog.OnClose = () =>
		{
			GameMgr.InputMgrIns().isBackKeyEnable = isBackkey;
		};



    }
}
