/*
 * Builds and fills the profile's list of class win counts. Awake hides the template row, Create
 * clones it seven times keyed by class ids 1 to 7, and Init sets each row's count and scales its
 * bar against the highest count. ActivateAll and ActiveOnlyClass grey out rows to highlight one
 * class or none.
 */
using System.Collections.Generic;

using UnityEngine;


using Cute;

namespace Wizard.UI.Profile
{
    // Inside the namespace, so SystemText and Master name Data's members, not Wizard's types.
    using static Wizard.Data;

    public class ClassWinNumList : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private GameObject _partsWinNumItem;

        [SerializeField]
        private UILabel _label_title;

        [SerializeField]
        private GameObject _obj_itemListRoot;

        /// <summary>
        /// Class id to row; Create fills it with keys 1 to 7, and every other method loops over
        /// those keys.
        /// </summary>
        private Dictionary<int, ClassWinNumItem> _itemDict = new Dictionary<int, ClassWinNumItem>();

        private void Awake()
        {
            // The template stays hidden, so only the clones show; Create activates each clone.
            this._partsWinNumItem.SetActive(false);
        }

        public void Create()
        {
            this._label_title.text = SystemText.Get("Profile_0013");

            GameObject root = this._obj_itemListRoot;

            for (int i = 0; i < 7; ++i)
            {
                int id = i + 1;

                ClassWinNumItem winItem =
                    NGUITools
                        .AddChild(root, this._partsWinNumItem)
                        .GetComponent<ClassWinNumItem>();
                winItem.gameObject.SetActive(true);
                this._itemDict.Add(id, winItem);
                winItem.name = "Class_" + id.ToString() + "(Clone)";
                // The "00" format pads the id, so class 3 uses "profile_time_use_03".
                winItem.SetSprite("profile_time_use_" + id.ToString("00"));
            }
        }

        public void Init()
        {
            IDictionary<int, ClassCharaPrm> classDict = GameMgr.GetIns().GetDataMgrIns().GetClassPrmDictionary();

            // Starting at 1 keeps the divisor at least 1, so when every class has 0 wins all bars
            // are 0 rather than a division by zero.
            int maxWin = 1;

            foreach (int classId in this._itemDict.Keys)
            {
                maxWin = Mathf.Max(maxWin, classDict[classId].GetClassCharaWin());
            }

            foreach (int classId in this._itemDict.Keys)
            {
                ClassWinNumItem item = this._itemDict[classId];

                int num = classDict[classId].GetClassCharaWin();
                item.SetWinNumLabel(num);
                // Bars are relative to the leading class: with 10 wins against a maximum of 40 the
                // bar is 0.25, and the leader's bar is 1.
                item.SetWinNumBar((float)num / (float)maxWin);
            }
        }

        public void ActivateAll()
        {
            foreach (ClassWinNumItem item in this._itemDict.Values)
            {
                UIManager.SetObjectToGrey(item.gameObject, false);
            }
        }

        public void ActiveOnlyClass(int targetId)
        {
            foreach (int classId in this._itemDict.Keys)
            {
                // Greys every row except targetId's; an id outside 1 to 7 greys all of them.
                UIManager.SetObjectToGrey(this._itemDict[classId].gameObject, classId != targetId);
            }
        }
    }
}
