/*
 * Loads the game font from an asset bundle named after Global.jpn_font, publishes it through
 * Global.GAME_FONT and Global.GAME_FONT_NAME, then runs the caller's callback. Both coroutines
 * wait for the asset manager's cache callback by polling a flag once per frame before loading the
 * Font object. The persistent variant first adds the bundle's group name to the asset manager's
 * unload-group list. When it gets no Font back, it clears the bundle cache and falls back to a
 * fixed default name.
 */
using UnityEngine;
using System.Collections;
using Wizard.Battle.Recovery;

public class FontChanger
{
	public FontChanger(  ) {}

	public void Start() {}

	public static IEnumerator FontChange( System.Action callback )
	{

		string font = getFont();
		// With jpn_font "Abc" the bundle is "font_Abc.unity3d", lower-cased below to
		// "font_abc.unity3d", while the Font itself is later loaded from "Font/Abc" with its case
		// kept.
		string loadfilename = "font_"+font+".unity3d" ;
		bool isDone = false;

		string filename = loadfilename.ToLower();

		Cute.Toolbox.AssetManager.CacheAsset( filename ,() =>
		{
			var handle = Cute.Toolbox.AssetManager.GetAssetHandle( filename, true );
			if( handle != null ) {
				//	フォントはメモリ上から消さない
				handle.isMultipleHandleIgnorAsset = true;
			}
			isDone = true;
		});

		//ロード待ち（独自のロード処理を使っているので Coroutineが使えない）
		while (!isDone) {
			yield return 0;
		}

		Global.GAME_FONT = Cute.Toolbox.ResourcesManager.LoadObject<Font>( "Font/" +  font, true, false );
		// On a null load GAME_FONT_NAME keeps whatever value it had before.
		if( Global.GAME_FONT != null )
		{
			Global.GAME_FONT_NAME = font;
		}

		//呼ばれた先でコールバック処理
		if( callback != null ) {
			callback();
		}

	}

	/// <summary>
	/// ロードしたらそのままアセットバンドルを開放しない様にして呼び出す。FontAutoSettingをしても開放されない。
	/// </summary>
	public static IEnumerator FontTryChangePersistant( System.Action callback )
	{
		string font = getFont();
		string loadfilename = "font_" + font + ".unity3d";

		//	フォント利用するシーンで消えないからロード時アンロードの禁止処理入れる
		string regName = "font_" + font;
		Cute.Toolbox.AssetManager.AddUnloadAssetGroupName(regName.ToLower());

		bool isDone = false;

		string filename = loadfilename.ToLower();

		// ここではアセットバンドルをアンロードしてもゲーム画面開いたときに
		// ダウンロード中ならアセットバンドルが存在しない可能性が高い。
		// ここではメモリに展開しないだけ。

		Cute.Toolbox.AssetManager.CachePersistantAssetBeforeManifestLoad(filename, () =>
	    {
			var handle = Cute.Toolbox.AssetManager.GetAssetHandle(filename, true);
			if (handle != null) {
				//	フォントはメモリ上から消さない
				handle.isMultipleHandleIgnorAsset = true;
			}
			isDone = true;
		});

		//ロード待ち（独自のロード処理を使っているので Coroutineが使えない）
		while (!isDone) {
			yield return 0;
		}

		Global.GAME_FONT = Cute.Toolbox.ResourcesManager.LoadObject<Font>("Font/" + font, true, false);
        if ( Global.GAME_FONT != null)
		{
			Global.GAME_FONT_NAME = font;
		}
		else
		{
			// デフォルトのフォントをロードできなかった場合のセーフティ。
			Cute.Toolbox.AssetManager.ClearAssetCacheAssetBundle();
			// GAME_FONT stays null here; only the name is reset, the same pair of values FontReset
			// sets.
			Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
		}

		//呼ばれた先でコールバック処理
		if( callback != null ) {
			callback();
		}
	}

	/// <summary>
	/// フォント変更を外部からリセット、文字化けしても変えない様にする
	/// </summary>
	public static void FontReset( )
	{
		Global.GAME_FONT = null;
		Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
	}

	private static string getFont()
	{
		string font = Global.jpn_font;

		return font;
	}
}
