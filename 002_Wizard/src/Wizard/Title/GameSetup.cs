/*
 * Runs the title-screen setup as an ordered queue of ITitleProc steps, driven by one coroutine
 * that starts a step, polls its IsFinished and IsCanceled once per frame, and moves on only after
 * it finishes. IsRunning is true from the start of StartSetup until the queue empties or a step
 * cancels. The resource downloader is built once in the constructor so the same instance serves
 * both as a step and as the source FadeCreater reads from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// ゲーム開始時の準備を行うクラス。
    /// </summary>
    public class GameSetup
    {
        /// <summary>
        /// ユーザ情報リクエスト。
        /// </summary>
        private UserInfoRequest m_userInfoRequest;

        /// <summary>
        /// リソースダウンローダ。
        /// </summary>
        private ResourceDownloader m_assetDownloader;

        /// <summary>
        /// コレクチンを開始させる用のモノビヘイビア。
        /// </summary>
        private MonoBehaviour m_coroutineObj;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="coroutineObj">コレクチンを開始させる用のモノビヘイビア。</param>
        public GameSetup(MonoBehaviour coroutineObj)
        {
            m_coroutineObj = coroutineObj;
            m_userInfoRequest = new UserInfoRequest(m_coroutineObj);
            m_assetDownloader = new ResourceDownloader(m_coroutineObj);
        }

        /// <summary>
        /// 実行中判定。
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// 開始させる。
        /// </summary>
        /// <returns>イテレータ。</returns>
        public IEnumerator StartSetup()
        {
            IsRunning = true;
            // Order matters: each step starts only after the previous one finishes, so for example
            // FadeCreater sees the downloader's IsDownloaded result and the master steps run only
            // after the asset step is done.
            var procList = new List<ITitleProc>()
            {
                new TOSAgreement(m_coroutineObj),
                new PrivacyPolicyAgreement(m_coroutineObj),
                m_userInfoRequest,                                  // (0)サーバーのバージョンチェック・決済不整合チェック・ユーザーデータ取得
                new VideoHostingTitleProc(),                        // (1)動画配信の対応　
                new UserNameInput(m_coroutineObj),                  // (2)ユーザー名入力
                new SocialAchievementSignIn(),                      // (3)実績のサインイン
                m_assetDownloader,                                  // (3)アセットダウンロード
                new BattleRecovery(),                               // (?)バトルレコード復活確認
                new FadeCreater(m_assetDownloader),                 // (?)フェードクレーター
                new TraceLogSender(),                               // (ー)動作ログ送信
                new MasterInitializer(m_coroutineObj),              // マスターの初期化
                new MasterDataChecker(m_coroutineObj),              // マスターデータの確認
                new GameSettingsInitializer(m_coroutineObj),        // (4)ゲーム設定の初期化
                new NextSceneSwitcher(                              // (5)次のシーンに遷移する
                    m_coroutineObj.gameObject,
                    m_coroutineObj
                ),
            };

            ITitleProc currentProc = null;
            while (true)
            {
                // 実行中の処理が無ければ、リストから取り出す。
                if (currentProc == null)
                {
                    // リストから取り出す処理がもう無ければ、ループを抜ける。
                    currentProc = procList.FirstOrDefault();
                    // An empty queue ends the coroutine with IsRunning false.
                    if (currentProc == null)
                    {
                        IsRunning = false;
                        yield break;
                    }

                    // 初期化リストから消す。
                    procList.Remove(currentProc);

                    // 終了処理がまだの場合は、開始する。
                    if (!currentProc.IsFinished)
                    {
                        // A step that already reports finished is not started again; the check
                        // below drops it in the same frame.
                        currentProc.Start();
                    }
                }

                // 終了判定。
                if (currentProc.IsFinished)
                {
                    // The next step is taken on the following frame, so every step costs at least
                    // one frame.
                    currentProc = null;
                }

                // キャンセル判定。
                else if (currentProc.IsCanceled)
                {
                    // A cancel stops the whole setup; the steps still queued never run.
                    IsRunning = false;
                    yield break;
                }

                yield return null;
            }
        }
    }
}
