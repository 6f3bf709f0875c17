/*
 * Title step that starts game-setting initialization on the supplied MonoBehaviour's coroutine and
 * reports finished only once loading, effect preparation and UI asset bundles are all ready; it
 * never cancels.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// ゲームの設定を初期化するプロセス。
    /// </summary>
    public class GameSettingsInitializer : ITitleProc
    {
        /// <summary>
        /// コレクチンを開始させる用のモノビヘイビア。
        /// </summary>
        private MonoBehaviour m_coroutineObj;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="coroutineObj">コレクチンを開始させる用のモノビヘイビア。</param>
        public GameSettingsInitializer(MonoBehaviour coroutineObj)
        {
            m_coroutineObj = coroutineObj;
        }

        /// <summary>
        /// 終了判定。
        /// </summary>
        public bool IsFinished { get; private set; }

        /// <summary>
        /// キャンセル判定。
        /// </summary>
		public bool IsCanceled { get { return false; } }

        /// <summary>
        /// 開始する。
        /// </summary>
        public void Start()
		{
			m_coroutineObj.StartCoroutine(Refresh());
		}

		/// <summary>
		/// 更新。
		/// </summary>
		/// <returns>SONintの初期化が終わるとTRUEを返す。終わるまではFALSE</returns>
		private IEnumerator Refresh()
		{
			ToolboxGame.SetUp.InitGameSetting();

			// Polled once per frame with no timeout; all three conditions must hold together, so
			// the step stays unfinished while any one of them is false.
			while (!Global.IS_LOAD_ALLDONE ||
					!GameMgr.GetIns().GetEffectMgrIns().isPreInEffectReady ||
					!UIManager.GetInstance().getAssetBundleEnd())
			{
				yield return null;
			}

            IsFinished = true;
		}
    }
}
