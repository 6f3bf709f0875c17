/*
 * Shows a splash screen with a black background and a logo that fades in and then out before the
 * title scene is loaded. RunSplash and EndSplash are coroutines that run one after the other. A
 * tap on the background skips straight to EndSplash.
 */
using Cute;
using UnityEngine;

public class SplashUI : UIBase
{
	[SerializeField]
	private UITexture DortedorLogo;
	[SerializeField]
	private UISprite BG;

	private Coroutine _fadeInOutCoroutine;

	public override void onFirstStart ()
	{
		base.onFirstStart ();

		// 最初に透明にしておいて、直後の演出処理が始まったらスープ閉じてるから見えないけど TweenAlphaを開いて時に処理が残ってたら復帰した瞬間白く光(?)ってしまう
		TweenAlpha.Begin (DortedorLogo.gameObject, 0.0f, 0.0f);
		TweenColor.Begin (BG.gameObject, 0.0f, Color.black);
		// The handle is kept so that SkipEvent can stop this sequence before it reaches its own
		// EndSplash.
		_fadeInOutCoroutine = StartCoroutine (RunSplash ());

		UIEventListener.Get(BG.gameObject).onClick += SkipEvent;
	}

	void SkipEvent(GameObject g)
	{
		// Unsubscribing first means a second tap cannot start another fade-out and scene change.
		UIEventListener.Get(BG.gameObject).onClick -= SkipEvent;

		StopCoroutine(_fadeInOutCoroutine);
		StartCoroutine(EndSplash());
	}

	private void StateGotoTitle()
	{
		Wizard.ToolboxGame.UIManager.DestroyView( UIManager.ViewScene.Splash );
		Wizard.ToolboxGame.UIManager.OffView( UIManager.ViewScene.Splash );
		SceneManager.ChangeScene( Cute.SceneType.Title );
	}

	System.Collections.IEnumerator RunSplash()
	{
		TweenAlpha.Begin (DortedorLogo.gameObject, 0.5f, 1.0f);
		// The 2.5 seconds include the 0.5-second fade-in, so the logo stays fully visible for
		// about 2 seconds.
		yield return new WaitForSeconds( 2.5f );

		StartCoroutine (EndSplash ());
	}
	System.Collections.IEnumerator EndSplash()
	{
		TweenAlpha.Begin (DortedorLogo.gameObject, 0.5f, 0.0f);
		// Waiting out the 0.5-second fade means the logo is transparent before the view is torn
		// down.
		yield return new WaitForSeconds (0.5f);
		StateGotoTitle();
	}
}
