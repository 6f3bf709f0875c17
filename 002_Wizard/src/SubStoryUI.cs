/*
 * Sub-story screen view. On opening, it reports the view scene as ready before the base class
 * opens it. When asset bundles finish, it starts a coroutine that waits until the global
 * all-loaded flag is set.
 */
using static Wizard.Data;
using System.Collections;
using UnityEngine;

public class SubStoryUI : UIBase
{
	[SerializeField]
	private UIButton returnButton;
	[SerializeField]
	private UIButton MenuButton;
	public override void onFirstStart()
	{
		base.onFirstStart();

		

	}
	protected override void onOpen()
	{
		UIManager.GetInstance().OnReadyViewScene(true);
		base.onOpen();
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	//先行ロードの終了の大元がこれ
	public override void assetBundleEnd()
	{
		StartCoroutine(WaitForSetup());
		base.assetBundleEnd();
	}
	IEnumerator WaitForSetup()
	{
		// Polls once per frame and never times out.
		while(Global.IS_LOAD_ALLDONE == false)
		{
			yield return null;
		}
	}

}
