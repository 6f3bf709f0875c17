/*
 * Builds and fills the seven class pages of the profile. Create adds one hidden ClassPageItem per
 * class id and hands the base Page a hide-all callback and OnExecuteSetActive, which shows the
 * item of the chosen id. Init then fills every item and loads all leader pictures as one
 * asynchronous group while the profile screen is locked. Final resets each item's skin selection
 * in turn.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// The profile's class pages: one ClassPageItem per class (page numbers 1 to 7 are the class
    /// ids), with the leader's picture, class information and level. Only the page of the chosen
    /// class tab is shown.
    /// </summary>
    public class ClassPage : Page
    {
        /// <summary>
        /// Class ids run from 1 to CLASS_NUM inclusive and serve as the keys of _items.
        /// </summary>
        private const int CLASS_NUM = 7;

        [SerializeField]
        private ClassPageItem _itemPrefab;

        private ProfileUI _mainScript;

        private readonly Dictionary<int, ClassPageItem> _items = new Dictionary<int, ClassPageItem>();

        /// <summary>Name of the profile picture of a leader skin (ClassCharaProfile).</summary>
        public static string GetCharaTexName(int skinId)
        {
            // Example: skin 12 gives class_profile_12; the same name builds both the download path
            // and the load path.
            return "class_profile_" + skinId;
        }

        public void Create(ProfileUI mainScript)
        {
            _mainScript = mainScript;
            for (int i = 1; i <= CLASS_NUM; i++)
            {
                ClassPageItem component = NGUITools.AddChild(base.gameObject, _itemPrefab.gameObject).GetComponent<ClassPageItem>();
                component.name = "ClassPage_" + i;
                component.Create(mainScript, i);
                // Every item starts hidden; only OnExecuteSetActive makes one visible.
                component.gameObject.SetActive(false);
                _items.Add(i, component);
            }
            base.gameObject.SetActive(true);
            // Two callbacks go to the base Page: a parameterless one that hides every item, and
            // OnExecuteSetActive.
            SetCallback(null, delegate
            {
                foreach (ClassPageItem value in _items.Values)
                {
                    value.gameObject.SetActive(false);
                }
            }, OnExecuteSetActive);
        }

        /// <summary>Shows the item of the class page chosen (afterClassId) and hides the others.</summary>
        private void OnExecuteSetActive(bool isAnimate, int beforeClassId, int afterClassId)
        {
            foreach (KeyValuePair<int, ClassPageItem> item in _items)
            {
                // Exactly one item, the one keyed afterClassId, is shown and given the active
                // panel depth; beforeClassId is not used.
                bool flag = item.Key == afterClassId;
                item.Value.gameObject.SetActive(flag);
                item.Value.SetPanelDepth(flag ? _mainScript._activePanelDepth : _mainScript._inactivePanelDepth);
                if (flag)
                {
                    // Only the shown item fades in and is refreshed through Display.
                    _mainScript.StartTweenAlpha(item.Value._tweenAlpha, true, isAnimate);
                    item.Value.Display();
                }
            }
        }

        /// <summary>Fills each class page with its leader, level and picture.</summary>
        public void Init()
        {
            ResourcesManager resourcesManager = Toolbox.ResourcesManager;
            DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
            List<string> list = new List<string>();
            foreach (KeyValuePair<int, ClassPageItem> item in _items)
            {
                ClassCharacterMasterData charaPrmByClassId = dataMgrIns.GetCharaPrmByClassId(item.Key, true);
                item.Value.Init();
                item.Value.SetClassInfo(charaPrmByClassId);
                item.Value.SetClassLevelLabel(dataMgrIns.GetClassPrm(item.Key).GetClassCharaLv().ToString());
                list.Add(resourcesManager.GetAssetTypePath(GetCharaTexName(charaPrmByClassId.skin_id), ResourcesManager.AssetLoadPathType.ClassCharaProfile, false));
            }
            // The paths are handed to the profile screen before the load starts, and the screen
            // stays locked until every picture has been set.
            _mainScript.AddToLoadList(list);
            _mainScript.Lock();
            resourcesManager.StartCoroutine_LoadAssetGroupAsync(list, delegate
            {
                foreach (KeyValuePair<int, ClassPageItem> classItem in _items)
                {
                    // Runs only after the whole group has loaded; each texture is found again from
                    // the class id's current skin id.
                    int skin_id = dataMgrIns.GetCharaPrmByClassId(classItem.Key, true).skin_id;
                    classItem.Value.SetCharaTexture(resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(GetCharaTexName(skin_id), ResourcesManager.AssetLoadPathType.ClassCharaProfile, true), true, false) as Texture);
                }
                _mainScript.Unlock();
            }, true);
        }

        public IEnumerator Final()
        {
            foreach (ClassPageItem value in _items.Values)
            {
                // Skin selections are reset one after another, each finishing before the next
                // starts; items without one are skipped.
                if (value.SkinSelection != null)
                {
                    yield return UIManager.GetInstance().StartCoroutine(value.SkinSelection.Reset());
                }
            }
        }
    }
}
