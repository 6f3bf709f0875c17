/*
 * Builds a selectable menu from a hidden template inside a grid. Each added item's click runs the
 * caller's handler, plays the decide sound and makes that item the only selected one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ランキングのメニュー部分を担当するクラス
	/// </summary>
    public class Menu : MonoBehaviour
	{
		[SerializeField]
		UIGrid
			_grid;
		[SerializeField]
		MenuItem
			_partsMenuItem;
		

		List<MenuItem>
			_menuItemList = new List<MenuItem>();


		void Awake()
		{
			// The template stays hidden. Only its clones are activated.
			_partsMenuItem.gameObject.SetActive(false);
		}

		public MenuItem AddMenuItem(string title, UIEventListener.VoidDelegate onClick)
		{
			MenuItem newItem = NGUITools.AddChild(_grid.gameObject, _partsMenuItem.gameObject).GetComponent<MenuItem>();
			_menuItemList.Add(newItem);
			newItem.gameObject.SetActive(true);

			// Delegates run in the order added, so the caller's onClick runs before the sound and
			// selection.
			onClick += _ =>
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				SelectMenuItem(newItem, false);
			};

			newItem.Init(title, onClick);
			return newItem;
		}

		void SelectMenuItem(MenuItem targetItem, bool isForceSet)
		{
			for (int i = 0; i < _menuItemList.Count; ++i)
			{
				MenuItem item = _menuItemList[i];
				// Exactly the target item ends up selected, and all the others are cleared.
				item.SetSelected(item == targetItem, isForceSet);
			}
		}

		public void SelectMenuItem(int targetIndex, bool isForceSet)
		{
			// Indexes follow the order in which items were added.
			SelectMenuItem(_menuItemList[targetIndex], isForceSet);
		}
	}
}
