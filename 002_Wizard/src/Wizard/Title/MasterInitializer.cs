/*
 * Title step that loads the additional-download file list asset, copies it into
 * Data.Master.UiDownloadAdditionFileList, refreshes the master data and finishes once Data.Master
 * reports it loaded. The loading, list building and refresh all run in the load callback, while
 * the coroutine itself only polls isMasterDataLoaded each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// マスターの初期化を行うプロセス。
    /// </summary>
    public class MasterInitializer : ITitleProc
    {
		private const string UIDOWNLOAD_ADDITION_FILELIST = "_additionalFileList";	// リソース削除後に復活させるアセットのリスト.

		/// <summary>
		/// コレクチンを開始させる用のモノビヘイビア。
		/// </summary>
		private MonoBehaviour m_coroutineObj;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="coroutineObj">コレクチンを開始させる用のモノビヘイビア。</param>
        public MasterInitializer(MonoBehaviour coroutineObj)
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
        /// <returns>VerUpManagerとSONintの初期化が終わるとTRUEを返す。終わるまではFALSE</returns>
        private IEnumerator Refresh()
        {
			//UiDownloadAdditionダウンロード後にマスタを更新する
            List<string> paths = new List<string>();
			// The same asset name is resolved twice: with the flag false for the group load here
			// and with true for the object lookup inside the callback.
			paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
				UIDOWNLOAD_ADDITION_FILELIST,
				Cute.ResourcesManager.AssetLoadPathType.UiDownloadAddition,
				false)
			);
			Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(
				paths,
				() =>
				{
					CreateUiDownloadAdditionFileList(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
						UIDOWNLOAD_ADDITION_FILELIST,
						Cute.ResourcesManager.AssetLoadPathType.UiDownloadAddition,
						true)
					);
					// The group is released right after the list has been copied and before the
					// master refresh starts.
					Cute.Toolbox.ResourcesManager.RemoveAssetGroup(paths);
					Data.Master.Refresh();
				},
				true
			);

            // 準備が整うまで待つ。
            while (!Data.Master.isMasterDataLoaded)
            {
                yield return null;
            }

            IsFinished = true;
        }

		void CreateUiDownloadAdditionFileList(string fileName)
		{
			// Cleared first, so an empty CSV leaves the list empty rather than holding entries
			// from an earlier run.
			Data.Master.UiDownloadAdditionFileList.Clear();
			string csvStr = (Cute.Toolbox.ResourcesManager.LoadObject(fileName, true, false) as TextAsset).ToString();
			if(string.IsNullOrEmpty(csvStr))
			{
				return;
			}
			// Each record becomes one FileInfo built from its first field; any later fields are
			// ignored.
			System.Collections.ArrayList records = Cute.Utility.ConvertCSV(csvStr, false);
			foreach(ArrayList strRecord in records)
			{
				string[] strs = (string[])strRecord.ToArray(typeof(string));
				Data.Master.UiDownloadAdditionFileList.Add( new Master.FileInfo(strs[0]) );
			}
		}
    }
}
