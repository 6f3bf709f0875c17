/*
 * UI component that starts the inherited assetSetting coroutine once its asset bundle has finished
 * loading.
 */
using UnityEngine;
using Wizard;

public class BattleAtlasSet : UIBase{
	public BattleAtlasSet(){
	}
	public override void onFirstStart () {
		base.onFirstStart();
	}
	public override void assetBundleEnd () {
		base.assetBundleEnd ();
		StartCoroutine (assetSetting ());
	}
}
