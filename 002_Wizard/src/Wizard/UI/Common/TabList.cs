/*
 * Builds a row of tabs from a template and selects one tab while deselecting the rest. Awake hides
 * the template and two marker objects and reads the markers' heights as the off and on Y
 * positions. Tabs should therefore be added after Awake. AddTab clones the template under the grid
 * and chains a click handler that plays a toggle sound and selects that tab. Reset lays out the
 * grid and force-selects the first tab.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.UI.Common
{
    /// <summary>
    /// タブのリスト。
    /// </summary>
    public class TabList : MonoBehaviour
    {
        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private Tab _partsTab;

        [SerializeField]
        private Transform _transform_tabOff;    // off状態のtabオブジェクトを子に持ったオブジェクト。

        [SerializeField]
        private Transform _transform_tabOn;     // on状態のtabオブジェクトを子に持ったオブジェクト。

        private float _posY_tabOff;
        private float _posY_tabOn;

        private List<Tab> _tabList = new List<Tab>();

        private void Awake()
        {
            this._partsTab.gameObject.SetActive(false);
            this._transform_tabOff.gameObject.SetActive(false);
            this._transform_tabOn.gameObject.SetActive(false);

            this._posY_tabOff = this._transform_tabOff.localPosition.y;
            this._posY_tabOn = this._transform_tabOn.localPosition.y;
        }

        /// <summary>
        /// タブを一つ追加する。
        /// </summary>
        /// <param name="onClick"></param>
        /// <param name="spriteBaseName"></param>
        /// <returns></returns>
        public Tab AddTab(UIEventListener.VoidDelegate onClick, string spriteBaseName)
        {
            var tab = NGUITools.AddChild(this._grid.gameObject, this._partsTab.gameObject).GetComponent<Tab>();
            this._tabList.Add(tab);
            tab.gameObject.SetActive(true);

            // The lambda is appended, so it runs after the caller's handler; if onClick is null,
            // only the lambda runs. It captures this particular tab.
            onClick += (GameObject g) =>
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
                this.SelectTab(tab, false);
            };

            tab.Init(onClick, spriteBaseName, this._posY_tabOff, this._posY_tabOn);

            return tab;
        }

        /// <summary>
        /// リセットを行う。
        /// </summary>
        public void Reset()
        {
            this._grid.Reposition();
            // At least one tab must have been added; on an empty list, indexing 0 throws
            // ArgumentOutOfRangeException.
            this.SelectTab(this._tabList[0], true);
        }

        /// <summary>
        /// 引数で指定したタブを選択状態にする。それ以外は非選択状態にする。
        /// </summary>
        /// <param name="target"></param>
        /// <param name="isForceSet"></param>
        private void SelectTab(Tab target, bool isForceSet)
        {
            for(int i = 0; i < this._tabList.Count; i++)
            {
                var tab = this._tabList[i];
                // Matches by reference: the target gets true, every other tab gets false, and all
                // of them get the same force flag.
                tab.SetSelected(tab == target, isForceSet);
            }
        }
    }
}
