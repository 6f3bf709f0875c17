/*
 * Title step that fades the screen closed and, in the fade's completion callback, opens the
 * in-scene loading display and marks itself finished, so the setup loop waits for the whole fade;
 * it never reports cancellation.
 */
using UnityEngine;
using Wizard.Battle.Recovery;

namespace Wizard.Title
{
    /// <summary>
    /// フェードを作成するプロセス。
    /// </summary>
    public class FadeCreater : ITitleProc
    {
        /// <summary>
        /// リソースダウンローダ。
        /// </summary>
        private ResourceDownloader _resourceDownloader;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="resourceDownloader">リソースダウンローダ。</param>
        public FadeCreater(ResourceDownloader resourceDownloader)
        {
            _resourceDownloader = resourceDownloader;
        }

        /// <summary>
        /// 終了判定。
        /// </summary>
        public bool IsFinished { get; private set; }

        /// <summary>
        /// キャンセル判定。
        /// </summary>
        public bool IsCanceled
        {
            get { return false; }
        }

        /// <summary>
        /// 開始する。
        /// </summary>
        public void Start()
        {
            // ResourceDownloader plays this same sound after a completed download, so it is played
            // here only when no download happened, giving one play either way.
            if (_resourceDownloader.IsDownloaded == false)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TITLE_START);
            }

            UIManager.GetInstance().CreatFadeClose(
                () =>
                {
                    UIManager.GetInstance().createInSceneLoading(false, false, true);
                    IsFinished = true;
                }
            );
        }
    }
}
