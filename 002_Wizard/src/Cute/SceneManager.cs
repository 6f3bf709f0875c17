using UnityEngine;
using System;
using UnityEngine.SceneManagement;


namespace Cute {
	/// <summary>
	/// 渡す用の値が多くなったので作成
	/// </summary>
	public class SceneChangeParameter
	{
		public SceneType BeforeScene{get;set;}
		public SceneType NextScene{get;set;}
		public string NextState{get;set;}
		public bool KeepAssets{get;set;}
	}

    /// <summary>
    /// Scene管理クラス
    /// </summary>
    public class SceneManager : MonoBehaviour,IManager {

		private SceneType beforeSceneType;	//前のシーン番号
		private SceneType activeSceneType;	//現在のシーンタイプ
		private int activeSceneId;			//現在のシーンIDを保存
        public int activeQuestId = 0;

		public SceneChangeParameter SceneChangeParameter = new SceneChangeParameter();

		/// <summary>
		/// 現在のシーンタイプを取得
		/// </summary>
		/// <value>The type of the scene.</value>
		public SceneType ActiveSceneType {
			get {
				return this.activeSceneType;
			}
		}

		/// <summary>
		/// ひとつ前のシーンのタイプを取得
		/// </summary>
		/// <value>The type of the scene.</value>
		public SceneType BeforeSceneType {
			get {
				return this.beforeSceneType;
			}
		}

		/// <summary>
		/// 現在のシーンIDを取得
		/// </summary>
		public int ActiveSceneId {
			get {
				return activeSceneId;
			}

		}

		// ------------------------------------------------------------------
		/// <summary>
		/// 開始処理
		/// </summary>
		private void Start () 
		{
			// KeepAssets is reset only here; ChangeScene never touches it, so a value set later
			// carries over to following scene changes.
			this.SceneChangeParameter.KeepAssets = false;
			Toolbox.SceneManager = this;
		}

		void OnDestroy()
		{
		}

		/// <summary>
		/// シーンを変更する
		/// </summary>
		/// <param name="next_scene">次のシーンのタイプ</param>
		/// ゲーム用なので、シンプルな実装にさせてもらってる。マメに分けない基本は
		public void ChangeScene(string next_scene){
			// Enum.Parse throws ArgumentException when the name matches no SceneType member, and
			// the match is case-sensitive.
			SceneType type = (SceneType)Enum.Parse(typeof(SceneType), next_scene);
			ChangeScene(type, string.Empty);
		}

		/// <summary>
		/// シーンを変更する
		/// </summary>
		/// <param name="next_scene">次のシーンのタイプ</param>
		/// <param name="active_state">ステートへ渡す文字列？</param>
		public void ChangeScene(string next_scene, string active_state){
			SceneType type = (SceneType)Enum.Parse(typeof(SceneType), next_scene);
			ChangeScene(type, active_state);
		}

		/// <summary>
		/// シーンを変更する
		/// </summary>
		/// <param name="next_scene">次のシーンのタイプ</param>
		/// <param name="active_state">ステートへ渡す文字列？</param>
		public void ChangeScene(SceneType type, string active_state = "")
		{
			// One shared parameter object is overwritten on every change, so the receiving scene
			// must read it before another ChangeScene call.
			this.SceneChangeParameter.BeforeScene	= this.activeSceneType;
			this.SceneChangeParameter.NextScene		= type;
			this.SceneChangeParameter.NextState		= active_state;


			// The types switch at once, before any scene has loaded, so ActiveSceneType already
			// reports the target while _Blank is showing.
			this.beforeSceneType = this.activeSceneType;
			this.activeSceneType = type;

			// ブランクを読む
			UnityEngine.SceneManagement.SceneManager.LoadScene("_Blank");
		}
	}
}
