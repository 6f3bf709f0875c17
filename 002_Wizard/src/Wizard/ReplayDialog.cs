/*
 * Shows past match replays in a recycling scroll list and manages the textures for each opponent's
 * emblem and country flag. SetupContents stores the items and wires the wrap content so that each
 * recycled row is filled from the list. It creates only as many rows as fit and loads textures in
 * two tiers: visible rows at once, and the rest through a queue that starts only after the first
 * group finishes. Completed paths are recorded in a shared list that rows receive when set up.
 * OnDestroy clears the queue and unloads that list.
 */
namespace Wizard
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Cute;
    using UnityEngine;

    /// <summary>
    /// 対人戦の棋譜を再生するダイアログ
    /// </summary>
    public class ReplayDialog : MonoBehaviour
    {
        /// <summary> 棋譜ダイアログの内容となるゲームオブジェクト </summary>
        [SerializeField]
        private GameObject _replayDialogContent;

        /// <summary> 棋譜データが１件も存在しない場合のテキスト </summary>
        [SerializeField]
        private GameObject _noReplayLabel;
        
        /// <summary> ListのContent </summary>
        [SerializeField]
        private UIWrapContent _wrapContent;

        /// <summary> ScrollView </summary>
        [SerializeField]
        private UIScrollView _scrollView;

        /// <summary> リプレイボタンがタップされた際のイベント </summary>
        public Action OnClickReplayButton;

        /// <summary> 棋譜情報 </summary>
        private List<ReplayInfoItem> _items;

        /// <summary> 初期表示時にロードするテクスチャのパス </summary>
        private List<string> _initTextures = new List<string>();

        /// <summary> ロード済みテクスチャのパス </summary>
        private List<string> _loadedTextures = new List<string>();

        /// <summary> テクスチャロードキュー </summary>
        private LoadQueue _loadQueue = new LoadQueue();

        #region コンテンツ設定

        /// <summary>
        /// コンテンツを初期化する
        /// </summary>
        /// <param name="items">棋譜情報</param>
        /// <param name="onLoaded">ロード完了時のコールバック</param>
        public void SetupContents(List<ReplayInfoItem> items, Action onLoaded)
        {
            _items = items;
            // 項目の初期化時に棋譜情報を反映する
            _wrapContent.onInitializeItem = OnInitializeItem;

            _noReplayLabel.SetActive(items.Count == 0);

            // Indices run from -(Count-1) up to 0, so realIndex is never positive and
            // OnInitializeItem negates it. With 3 items, realIndex 0, -1 and -2 map to items 0, 1
            // and 2.
            _wrapContent.minIndex = -(items.Count - 1);
            _wrapContent.maxIndex = 0;

            // スクロールビューに表示できる棋譜の数
            var showCount = (int)(_scrollView.panel.height / _wrapContent.itemSize) + 1;

            //スクロールビューに表示できる棋譜の数が総数より大きい場合はスクロールさせない
            var isScroll = showCount <= items.Count;

            // Caps the row count at the item count. For a panel 500 high with an item size of 120,
            // 500/120 truncates to 4, plus 1 gives 5 rows. With only 3 items, 3 rows are created
            // and isScroll is false because 5 <= 3 fails.
            showCount = Math.Min(showCount, items.Count);

            // 初期表示時にロードするテクスチャのパスを登録
            for (var i = 0; i < showCount; i++)
            {
                var emblemTexturePath = GetEmblemTexturePath(_items[i], false);
                var countryTexturePath = GetCountryTexturePath(_items[i], false);

                // Duplicates are skipped because several replays can share the same opponent
                // emblem or country. An empty country code yields an empty path, which is never
                // added.
                if (!_initTextures.Contains(emblemTexturePath))
                {
                    _initTextures.Add(emblemTexturePath);
                }
                if (!string.IsNullOrEmpty(countryTexturePath) && !_initTextures.Contains(countryTexturePath))
                {
                    _initTextures.Add(countryTexturePath);
                }
            }

            // 優先度低でロードが必要なテクスチャのパスを登録
            var lowPriorityTextures = new List<string>();
            for (var i = showCount; i < items.Count; i++)
            {
                var emblemTexturePath = GetEmblemTexturePath(_items[i], false);
                var countryTexturePath = GetCountryTexturePath(_items[i], false);

                // Paths already in the initial group are excluded, so each texture is requested
                // once across both tiers.
                if (!_initTextures.Contains(emblemTexturePath) && !lowPriorityTextures.Contains(emblemTexturePath))
                {
                    lowPriorityTextures.Add(emblemTexturePath);
                }
                if (!string.IsNullOrEmpty(countryTexturePath) && !_initTextures.Contains(countryTexturePath) && !lowPriorityTextures.Contains(countryTexturePath))
                {
                    lowPriorityTextures.Add(countryTexturePath);
                }
            }

            // ロードキューに優先度低のテクスチャをロードする処理を登録
            foreach (var path in lowPriorityTextures)
            {
                // Each low-priority path is recorded as loaded only when its own completion
                // callback runs, not when it is queued.
                _loadQueue.AddToLast(path, new List<string> { path }, null, (id) => {
                    _loadedTextures.Add(path);
                });
            }

            // 表示する棋譜が1戦分のみの場合はスクロールができないので、ここで描画してしまう
            if (showCount == 1)
            {
                // With a single row, the content is parented to the scroll view directly instead
                // of the wrap content. It is therefore filled here rather than through
                // OnInitializeItem.
                var content = AddContent(_scrollView.gameObject);
                StartCoroutine(content.GetComponent<ReplayDialogContent>().Setup(_items[0], _loadedTextures));
            }
            else
            {
                for (var i = 0; i < showCount; i++)
                {
                    AddContent(_wrapContent.gameObject);
                }

            }

            _scrollView.ResetPosition();

            // 棋譜が表示可能数に満たない場合はスクロールが出来ないように，ドラッグを禁止する
            _scrollView.enabled = isScroll;
            _scrollView.verticalScrollBar.gameObject.SetActive(isScroll);

            // 初期表示時のテクスチャのロード
            StartCoroutine(
                Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_initTextures, () =>
                {
                    // Runs after the initial group has loaded. Marking those paths loaded before
                    // starting the queue keeps the low-priority loads behind the visible ones, and
                    // onLoaded fires last.
                    _loadedTextures.AddRange(_initTextures);
                    _loadQueue.Start();
                    onLoaded.Call();
                }, true)
            );
        }

        /// <summary>
        /// 棋譜情報を設定する際の処理
        /// </summary>
        /// <param name="go">入れ子のオブジェクト</param>
        /// <param name="wrapIndex">入れ子の番号</param>
        /// <param name="realIndex">入れ子の管理番号</param>
        private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            var item = _items[-realIndex];
            StartCoroutine(go.GetComponent<ReplayDialogContent>().Setup(item, _loadedTextures));
        }

        /// <summary>
        /// 情報からエンブレムのテクスチャのパスを算出する
        /// </summary>
        /// <param name="item">リプレイ情報</param>
        /// <param name="isfetch">状態</param>
        /// <returns>テキスチャのパス</returns>
        private string GetEmblemTexturePath(ReplayInfoItem item, bool isfetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_emblem_id, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, isfetch);
        }

        /// <summary>
        /// 情報から国旗のテクスチャのパスを算出する
        /// </summary>
        /// <param name="item">リプレイ情報</param>
        /// <param name="isfetch">状態</param>
        /// <returns>テキスチャのパス</returns>
        private string GetCountryTexturePath(ReplayInfoItem item, bool isfetch)
        {
            if (string.IsNullOrEmpty(item.opponent_country_code))
            {
                return string.Empty;
            }

            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_country_code, Cute.ResourcesManager.AssetLoadPathType.Country_S, isfetch);
        }
        #endregion

        /// <summary>
        /// オブジェクトが破棄された際の処理
        /// </summary>
        private void OnDestroy()
        {
            // The unload runs on UIManager's coroutine host because coroutines started on this
            // object stop once it is destroyed.
            UIManager.GetInstance().StartCoroutine(UnloadTextures());
        }

        /// <summary>
        /// テクスチャをアンロードする
        /// </summary>
        private IEnumerator UnloadTextures()
        {
            // ロードキューをクリア
            _loadQueue.Clear();
            // Waits until the queue has finished clearing, so pending loads are settled before the
            // loaded list is released.
            while (_loadQueue.IsClearing())
            {
                yield return null;
            }

            // ロード済みのテクスチャをアンロードする
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedTextures);
        }

        #region NGUI操作

        /// <summary>
        /// ダイアログの内容をスクロールビューに追加
        /// </summary>
        /// <param name="gameObject">追加先の親オブジェクト</param>
        /// <returns>該当するオブジェクト</returns>
        private GameObject AddContent(GameObject gameObject)
        {
            var content = NGUITools.AddChild(gameObject, _replayDialogContent);
            var replayDialogContent = content.GetComponent<ReplayDialogContent>();
            // Binding the row's drag component to this scroll view lets a drag that starts on a
            // row scroll the whole list.
            replayDialogContent.GetComponent<UIDragScrollView>().scrollView = _scrollView;
            // The lambda reads OnClickReplayButton at tap time, so a handler assigned after the
            // rows are created still receives the taps.
            replayDialogContent.OnClickReplayButton = () => OnClickReplayButton.Call();
            return content;
        }
        #endregion
    }
}
