/*
 * UI screen that starts its assetSetting coroutine each time it opens, after the base open
 * handling.
 */
using UnityEngine;

public partial class UIAtlasSet : UIBase
{
	[SerializeField]
	private UIManager.ViewScene ViewScene;

	public override void onFirstStart()
	{
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		base.onOpen();
		StartCoroutine(assetSetting());
	}
}
