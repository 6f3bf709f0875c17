/*
 * Keeps a flat list of pickable image entries and shows it twelve per page. Callers create the
 * selection, add entries with AddItem, may select one by key and set the page, then call
 * LoadDisplayPage to build the visible items. The list index is the single link between an
 * ItemData, its page and its built object. Downloads are tracked per page in _loadedPages and per
 * path in _loadedPaths, which UnloadAllPageExceptDisplayPage and Reset use to release them. Reset
 * is a coroutine and holds IsDuringReset true while it runs.
 */
namespace Wizard.UI.Dialog.ImageSelection
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 画像一覧表示ダイアログ
    ///
    /// A paged list of images to pick one from (emblems, degrees, countries, class skins). Items are
    /// added with a key; tapping a selectable item selects it. Only the page shown has its images
    /// loaded. Reset clears the list and releases the images.
    /// </summary>
    public class ImageSelection : MonoBehaviour
    {
        /// <summary>
        /// Everything needed to rebuild one entry's item object. All entries stay in _items, while
        /// only the shown page has objects.
        /// </summary>
        private class ItemData
        {
            public string Key;
            public string Category;
            public bool IsSelectable;
            /// <summary>
            /// A callback rather than a flag, so the new mark is evaluated again each time the page
            /// is built or an item is clicked.
            /// </summary>
            public Func<bool> IsNew;
            public string DownloadPath;
            public string LoadPath;
            public bool IsSpriteOnly;
            public string Name;
            public string[] Texts;
            public Action OnSelected;
        }

        /// <summary> 1ページあたりのアイテム数 </summary>
        private const int ITEM_NUM_PER_PAGE = 12;

        [SerializeField]
        private ImageSelectionBaseUI _baseUI;

        [SerializeField]
        private ImageSelectionMainItem _itemPrefab;

        private readonly List<ItemData> _items = new List<ItemData>();

        /// <summary>
        /// Built objects of the shown page only; _itemObjs[i] belongs to _items[_displayPage * 12 +
        /// i].
        /// </summary>
        private readonly List<ImageSelectionMainItem> _itemObjs = new List<ImageSelectionMainItem>();

        /// <summary>
        /// Pages whose downloads have already been requested, so showing such a page again starts
        /// no second download.
        /// </summary>
        private readonly HashSet<int> _loadedPages = new HashSet<int>();

        /// <summary>
        /// Every download path requested, kept so that exactly these paths can be released later.
        /// </summary>
        private readonly List<string> _loadedPaths = new List<string>();

        private int _displayPage;

        /// <summary>
        /// Index into _items, or -1 when nothing is selected.
        /// </summary>
        private int _selectedIndex = -1;

        public bool IsDuringReset { get; private set; }

        /// <summary>Prepares the list, opening on startPage.</summary>
        public void Create(int startPage)
        {
            _displayPage = startPage;
            // Both arrows act on release (isPressed false), not on press.
            _baseUI.SetPrevPageBtnCallback(delegate(GameObject go, bool isPressed)
            {
                if (!isPressed)
                {
                    ChangePage(-1);
                }
            });
            _baseUI.SetNextPageBtnCallback(delegate(GameObject go, bool isPressed)
            {
                if (!isPressed)
                {
                    ChangePage(1);
                }
            });
        }

        public void AddItem(string key, string category, bool isSelectable, Func<bool> isNew, string downloadPath, string loadPath, bool isSpriteOnly, string name, string[] texts, Action onSelected)
        {
            ItemData itemData = new ItemData();
            itemData.Key = key;
            itemData.Category = category;
            itemData.IsSelectable = isSelectable;
            itemData.IsNew = isNew;
            itemData.DownloadPath = downloadPath;
            itemData.LoadPath = loadPath;
            itemData.IsSpriteOnly = isSpriteOnly;
            itemData.Name = name;
            itemData.Texts = texts;
            itemData.OnSelected = onSelected;
            _items.Add(itemData);
        }

        /// <summary>Selects the item with key and returns the page holding it (0 when none has it).</summary>
        public int SelectItemWithKey(string key)
        {
            // FindIndex returns the first match, so the earliest entry wins when keys repeat.
            // Example: index 25 gives page 25 / 12 = 2, the third page.
            _selectedIndex = _items.FindIndex(i => i.Key == key);
            return (_selectedIndex < 0) ? 0 : (_selectedIndex / ITEM_NUM_PER_PAGE);
        }

        public string GetSelectedItemKey()
        {
            return (_selectedIndex < 0) ? null : _items[_selectedIndex].Key;
        }

        private int PageNum
        {
            // Count / 12 rounded up, with at least one page: 0 items give 1 page, 12 give 1, and
            // 13 give (13 + 11) / 12 = 2.
            get { return Mathf.Max(1, (_items.Count + ITEM_NUM_PER_PAGE - 1) / ITEM_NUM_PER_PAGE); }
        }

        public void SetDisplayPage(int page)
        {
            // Only stores the clamped page; nothing is rebuilt until LoadDisplayPage is called.
            _displayPage = Mathf.Clamp(page, 0, PageNum - 1);
        }

        private void ChangePage(int delta)
        {
            // Clamping stops the arrows at either end, and an unchanged page returns early so the
            // same page is not rebuilt.
            int page = Mathf.Clamp(_displayPage + delta, 0, PageNum - 1);
            if (page == _displayPage)
            {
                return;
            }
            _displayPage = page;
            LoadDisplayPage();
        }

        /// <summary>Builds the items of the page shown and loads their images.</summary>
        public void LoadDisplayPage()
        {
            // The previous page's objects are destroyed first, so _itemObjs only ever holds the
            // shown page.
            for (int i = 0; i < _itemObjs.Count; i++)
            {
                UnityEngine.Object.Destroy(_itemObjs[i].gameObject);
            }
            _itemObjs.Clear();
            int start = _displayPage * ITEM_NUM_PER_PAGE;
            // Example: with 30 items, page 2 gives start 24 and end min(36, 30) = 30, which is six
            // items.
            int end = Mathf.Min(start + ITEM_NUM_PER_PAGE, _items.Count);
            List<string> downloadPaths = new List<string>();
            for (int j = start; j < end; j++)
            {
                ItemData data = _items[j];
                // Copied to a local so each click callback keeps its own list index instead of the
                // loop variable's final value.
                int index = j;
                ImageSelectionMainItem item = _baseUI.AddChildToPanel(_itemPrefab.gameObject).GetComponent<ImageSelectionMainItem>();
                item.gameObject.name = "Item_" + data.Key;
                item.SetName(data.Name);
                item.SetTexts(data.Texts);
                item.SetActiveMainSprite(data.IsSpriteOnly);
                item.SetActiveSelectMark(index == _selectedIndex);
                item.SetActiveNewMark(data.IsNew != null && data.IsNew());
                item.SetColliderCallback(delegate
                {
                    OnClickItem(index);
                }, null, null);
                _itemObjs.Add(item);
                // Download paths are gathered only the first time a page is shown; the page check
                // gives the same answer for every item on it.
                if (!string.IsNullOrEmpty(data.DownloadPath) && !_loadedPages.Contains(_displayPage))
                {
                    downloadPaths.Add(data.DownloadPath);
                }
            }
            _baseUI.SetActivePrevPageBtn(_displayPage > 0);
            _baseUI.SetActiveNextPageBtn(_displayPage < PageNum - 1);
            _baseUI.SetPageLabel((_displayPage + 1) + "/" + PageNum);
            // The category label takes the first entry of the page; an empty page leaves the label
            // unchanged.
            if (start < end)
            {
                _baseUI.SetCategoryLabel(_items[start].Category);
            }
            if (downloadPaths.Count > 0)
            {
                // The page and its paths are recorded when the load starts. The textures are set
                // later, by the SetPageTextures callback, once the whole group has loaded.
                _loadedPages.Add(_displayPage);
                _loadedPaths.AddRange(downloadPaths);
                // On the resources manager: a selection is built while hidden (inactive).
                Cute.Toolbox.ResourcesManager.StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(downloadPaths, SetPageTextures));
            }
            else
            {
                // Nothing to download, so the textures are set at once from each LoadPath.
                SetPageTextures();
            }
        }

        private void SetPageTextures()
        {
            // Pairs each built object with its entry through the page start; entries without a
            // LoadPath are left untouched.
            int start = _displayPage * ITEM_NUM_PER_PAGE;
            for (int i = 0; i < _itemObjs.Count; i++)
            {
                ItemData itemData = _items[start + i];
                if (!string.IsNullOrEmpty(itemData.LoadPath))
                {
                    _itemObjs[i].SetMainTexture(Cute.Toolbox.ResourcesManager.LoadObject<Texture>(itemData.LoadPath, true, false));
                }
            }
        }

        private void OnClickItem(int index)
        {
            ItemData itemData = _items[index];
            // A tap on an item that cannot be selected does nothing: no sound and no change of
            // selection.
            if (!itemData.IsSelectable)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _selectedIndex = index;
            // OnSelected runs before the marks are refreshed, so any change it makes to what IsNew
            // reports shows at once.
            if (itemData.OnSelected != null)
            {
                itemData.OnSelected();
            }
            int start = _displayPage * ITEM_NUM_PER_PAGE;
            for (int i = 0; i < _itemObjs.Count; i++)
            {
                _itemObjs[i].SetActiveSelectMark(start + i == _selectedIndex);
                _itemObjs[i].SetActiveNewMark(_items[start + i].IsNew != null && _items[start + i].IsNew());
            }
        }

        /// <summary>Releases the images of every page but the one shown.</summary>
        public void UnloadAllPageExceptDisplayPage()
        {
            // A path is released only when List.Remove finds it in _loadedPaths, so paths that
            // were never loaded are skipped.
            List<string> list = new List<string>();
            int start = _displayPage * ITEM_NUM_PER_PAGE;
            int end = start + ITEM_NUM_PER_PAGE;
            for (int i = 0; i < _items.Count; i++)
            {
                if ((i < start || i >= end) && !string.IsNullOrEmpty(_items[i].DownloadPath) && _loadedPaths.Remove(_items[i].DownloadPath))
                {
                    list.Add(_items[i].DownloadPath);
                }
            }
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(list);
            // After this, only the shown page counts as loaded, so other pages download again when
            // they are revisited.
            _loadedPages.Clear();
            _loadedPages.Add(_displayPage);
        }

        /// <summary>Clears the list and releases every image.</summary>
        public IEnumerator Reset()
        {
            IsDuringReset = true;
            for (int i = 0; i < _itemObjs.Count; i++)
            {
                UnityEngine.Object.Destroy(_itemObjs[i].gameObject);
            }
            _itemObjs.Clear();
            // Object.Destroy completes at the end of the frame, so waiting one frame lets the
            // items go before their textures are released.
            yield return null;
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedPaths);
            // All state returns to its starting values, so the list can be filled again and opens
            // on page 0 with nothing selected.
            _loadedPaths.Clear();
            _loadedPages.Clear();
            _items.Clear();
            _selectedIndex = -1;
            _displayPage = 0;
            IsDuringReset = false;
        }
    }
}
