/*
 * Title step that checks the asset manifest once, then either finishes directly or downloads the
 * pre-download list after the user confirms a dialog. A matching saved whole-resource hash means
 * nothing to download; otherwise the manager's pre-download list is used. Both paths end by
 * loading the font through FontChanger.FontChange and finishing in its callback. A battle recovery
 * instead finishes with no download or font load. Closing the dialog without pressing OK sets
 * IsCanceled, which stops GameSetup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// リソースダウンローダ。
    /// </summary>
    public class ResourceDownloader : ITitleProc
    {
        /// <summary>
        /// アセットリスト。
        /// </summary>
        /// <remarks>
        /// インスタンス化されているときのみ有効。
        /// </remarks>
        private List<string> m_assetList;

        /// <summary>
        /// コレクチンを開始させる用のモノビヘイビア。
        /// </summary>
        private readonly MonoBehaviour m_coroutineObj;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="coroutineObj">コレクチンを開始させる用のモノビヘイビア。</param>
        public ResourceDownloader(MonoBehaviour coroutineObj)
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
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// マニフェストがチェックされているか。
        /// </summary>
        public bool IsCheckedManifest { get; private set; }

        /// <summary>
        /// 要ダウンロード判定。
        /// </summary>
        public bool IsNeedDownload { get; private set; }

        /// <summary>
        /// ダウンロード済み判定。
        /// </summary>
        public bool IsDownloaded { get; private set; }

        /// <summary>
        /// 開始する。
        /// </summary>
        public void Start()
        {
            // Only these two flags are reset; IsFinished and the manifest result carry over
            // between calls.
            IsCanceled = false;
            IsDownloaded = false;
            CheckManifest(m_coroutineObj, () =>
            {
				if(UIManager.GetInstance().isBattleRecovery)
				{
					IsFinished = true;
					return;
				}
				if (!IsNeedDownload)
				{
					// リソースダウンロードとフォントを変更
					m_coroutineObj.StartCoroutine(
                        FontChanger.FontChange(() =>
					    {
                            IsFinished = true;
					    })
                    );

					// hashのセーブ
					if( !Cute.Toolbox.AssetManager.CompareSavedWholeResourceHash() )
					{
						// Without a download, the hash is saved only when it differs from the
						// stored one.
						Cute.Toolbox.AssetManager.SaveWholeResourceHash();
					}
				}
				else
				{
					Action ok = () =>
					{
						// The screen is kept awake for the download and set back to the system
						// setting in the final fade callback.
						UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

						// リソース取得開始
						// (安全のため)復活ファイル削除
						Data.Load.data.battle_recovery_status = 0;
						// The recovery status and file are dropped before any asset is fetched.
						Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();

						UIManager.GetInstance().createLoding();

						m_coroutineObj.StartCoroutine(
							Cute.Toolbox.ResourcesManager.DownloadAssetGroup(m_assetList, () =>
							{
								Cute.Toolbox.AssetManager.SaveWholeResourceHash();
								GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TITLE_START);
								// FadeCreater reads IsDownloaded so that it does not play this
								// sound a second time.
								IsDownloaded = true;
								UIManager.GetInstance().fadeOutLoading();

								UIManager.GetInstance().CreatFadeClose(() =>
								{
									UIManager.GetInstance().createInSceneLoading(false, false, true);
									UIManager.GetInstance().closeLoding();
									UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
									// The list is released and IsNeedDownload cleared before the
									// font load, so a later Start with the cached manifest takes
									// the no-download path.
									m_assetList.Clear();
									m_assetList = null;
									IsNeedDownload = false;

                                    // フォントだけ取得する
                                    m_coroutineObj.StartCoroutine(
                                        FontChanger.FontChange(() =>
                                        {
                                            IsFinished = true;
                                        }));
								});
							},
							true));
					};

					// ダイアログ表示
					UIManager.GetInstance().closeInSceneLoading(true);
					SystemText systemText = Data.SystemText;
					DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
					dialog.SetTitleLabel(systemText.Get("Title_0010"));
					dialog.SetText(systemText.Get("Title_0011"), false);
					dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					dialog.SetPanelDepth(2000);
					// The dialog has only an OK button: pressing it runs the download, while
					// closing it any other way marks this step canceled; OnClose fades the screen
					// back open in either case.
					dialog.onCloseWithoutSelect = () =>	IsCanceled = true;
					dialog.onPushButton1 = ok;
					dialog.OnClose = () => UIManager.GetInstance().CreatFadeOpen(null);
				}
            });
        }

        /// <summary>
        /// マニフェストを確認する。
        /// </summary>
        /// <param name="coroutineObj">コレクチンなどを持つMonoBehaviour。</param>
        /// <param name="onFinished">終了コールバック。</param>
        private void CheckManifest(MonoBehaviour coroutineObj, Action onFinished)
        {
            // The manifest is initialized once per instance; later calls reuse m_assetList and
            // IsNeedDownload and invoke onFinished at once.
            if (IsCheckedManifest)
            {
                Cute.EventExtension.Call(onFinished);
                return;
            }

            coroutineObj.StartCoroutine(
                Cute.Toolbox.AssetManager.InitializeManifest(
                    () =>
                    {
                        if (Cute.Toolbox.AssetManager.CompareSavedWholeResourceHash())
                        {
                            m_assetList = new List<string>();
                        }
                        else
                        {
                            m_assetList = Cute.Toolbox.AssetManager.GetPreDownloadList();
                        }

                        // 開始時のリセットと、スクリーンロック時のリセット
                        Cute.Toolbox.ResourcesManager.ClearLoadCount();

                        // For example, a pre-download list of three assets gives true, while a
                        // matching hash gives an empty list and false.
                        IsNeedDownload = m_assetList.Count > 0;
                        IsCheckedManifest = true;
                        Cute.EventExtension.Call(onFinished);
                    }
                )
            );
        }
    }
}
