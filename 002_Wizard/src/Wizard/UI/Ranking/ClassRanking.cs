/*
 * Extends the shared ranking layout with a tab list of seven class tabs. Clicking a tab reports
 * its 0-based index to the delegate passed to Create.
 */
using UnityEngine;
using Wizard.UI.Common;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// クラスランキングのレイアウト部分を担当するクラス
	/// </summary>
	public class ClassRanking : BaseRanking
	{
		public delegate void TabClickDelegate(GameObject go, int tabId);

		[SerializeField]
		TabList
			_tabList;
		
		TabClickDelegate
			_onClickTab;


		public void Create(int itemMaxNum, TabClickDelegate onClickTab)
		{
			CreateCommon(itemMaxNum);
			// The field is set before the tabs are built. Tab lambdas read it when clicked.
			_onClickTab = onClickTab;
			CreateTab();
		}

		public override void Reset()
		{
			base.Reset();
			_tabList.Reset();

		}


		void CreateTab()
		{
			int classCount = 7;
			for (int i = 0; i < classCount; ++i)
			{
				// Each lambda captures its own copy, so the third tab passes 2 and uses sprite
				// "class_tab_03".
				int newIdx = i;
				Tab newTab = _tabList.AddTab(_ => _onClickTab(_, newIdx), "class_tab_" + (i + 1).ToString("00"));
				newTab.name = "Class_" + (i + 1).ToString() + "(Clone)";
			}
		}
	}
}
