/*
 * Parses a 2Pick battle result: each result_list entry becomes a win flag, and win_count is read
 * as sent.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickのバトル結果データ
	/// </summary>
	public class BattleResult
	{
		/// <summary>
		/// 勝利回数
		/// </summary>
		public int winCount;
		/// <summary>
		/// バトル結果。true:Win, false:Lose
		/// </summary>
		public List<bool> resultList = new List<bool>();

		public BattleResult()
		{
		}

		public BattleResult(JsonData data)
		{
			JsonData resultListJsonData = data["result_list"];
			resultList = new List<bool>();
			for (int i = 0; i < resultListJsonData.Count; i++)
			{
				// Only the integer 1 counts as a win; 0 or any other value is stored as a loss.
				bool result = resultListJsonData[i].ToInt() == 1;
				resultList.Add(result);
			}

			winCount = data["win_count"].ToInt();
		}
	}
}
