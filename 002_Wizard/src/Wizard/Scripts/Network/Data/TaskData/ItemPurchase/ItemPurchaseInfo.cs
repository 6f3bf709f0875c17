/*
 * Holds purchase entries in a list that starts empty; with no setter, callers fill it through the
 * getter.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
	/// <summary>
	/// 装備品や宝箱の購入情報管理クラス
	/// </summary>
	public class ItemPurchaseInfo
	{
		private List<ItemPurchaseData> _itemPurchaseList = new List<ItemPurchaseData>();

		public List<ItemPurchaseData> itemPurchaseList	{ get { return _itemPurchaseList; } }
	}
}
