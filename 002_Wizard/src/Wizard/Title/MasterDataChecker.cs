/*
 * Title step that verifies the saved copies of six master-data bundles with the asset manager.
 * When the check passes it finishes at once. When it fails it clears the whole-resource hash,
 * deletes the hashes of those bundles and calls SoftwareReset.exec, leaving IsFinished false so
 * the setup loop never advances past this step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// マスターデータの確認。不整合があった場合は、リソースを一度あたらしく入れ直す。
    /// </summary>
    public class MasterDataChecker : ITitleProc
    {
        /// <summary>
        /// コレクチンを開始させる用のモノビヘイビア。
        /// </summary>
        private MonoBehaviour m_coroutineObj;

        /// <summary>
        /// Filled in Check; read by the accuracy check and, on failure, by the per-bundle hash
        /// deletion.
        /// </summary>
        private List<string> MasterDataNameList;

        //------------------------------------
        // Public methods.
        //------------------------------------

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="coroutineObj">コレクチンを開始させる用のモノビヘイビア。</param>
        public MasterDataChecker(MonoBehaviour coroutineObj)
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
            m_coroutineObj.StartCoroutine(Check());
        }

        // ---------------------------------
        // private methods
        // ---------------------------------
        /// <summary>
        /// 確認する。
        /// </summary>
        /// <returns>なし</returns>
        private IEnumerator Check()
        {
            MasterDataNameList = new List<string>() { "master_card_master.unity3d", "master_card_master_cbt.unity3d", "master_cardnametextmaster.unity3d", "master_cardsetnametextmaster.unity3d", "master_cardvoicetextmaster.unity3d", "master_skilldesctextmaster.unity3d" };
            // On failure the step neither finishes nor cancels, so GameSetup keeps polling it
            // every frame while the reset runs.
            if (!Cute.Toolbox.AssetManager.CheckSavedDataAccuracy(MasterDataNameList))
            {
                // データの不整合があったので、リソースキャッシュをクリアしリソースを入れなおす。
                Cute.Toolbox.AssetManager.ClearWholeResourceHash();
                // Only the six listed bundles lose their individual hashes; other bundles keep
                // theirs.
                Cute.Toolbox.AssetManager.DeleteUnity3dAssetHash(MasterDataNameList);
                SoftwareReset.exec(null);

                yield break;
            }

            IsFinished = true;
            yield break;
        }
    }
}
