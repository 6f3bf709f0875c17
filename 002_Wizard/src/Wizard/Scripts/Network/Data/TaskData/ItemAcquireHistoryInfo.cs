/*
 * Builds Histories by wrapping each element of a JSON array in ItemAcquireHistory, in order.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData;

namespace Wizard.Scripts.Network.Data.TaskData
{
	/// <summary>
	/// アイテム取得履歴情報クラス
	/// </summary>
	public class ItemAcquireHistoryInfo
	{
		/// <summary>
		/// This constructor leaves Histories null; only the JsonData constructor creates the list,
		/// which is empty if the array is empty.
		/// </summary>
		public ItemAcquireHistoryInfo() : base()
		{
		}

		public ItemAcquireHistoryInfo(LitJson.JsonData data) : this()
		{
			this.Histories = new List<ItemAcquireHistory>();
			for (int i = 0; i < data.Count; ++i)
			{
				ItemAcquireHistory history = new ItemAcquireHistory(data[i]);
				this.Histories.Add(history);
			}
		}

		/// <summary>アイテム取得履歴</summary>
		public List<ItemAcquireHistory> Histories { get; private set; }
	}
}
