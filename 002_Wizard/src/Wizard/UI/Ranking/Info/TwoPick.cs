/*
 * Describes the two-pick win ranking: normal list layout, a task built from the period id alone,
 * and header and score-unit keys that depend on the shown period's detail type.
 */
using System.Collections.Generic;

using Wizard.Scripts.Network.Data.TaskData.Ranking;
using Wizard.Scripts.Network.Task.Ranking;

namespace Wizard.UI.Ranking.Info {
	public class TwoPick : InfoBase {

		//================================================================================
		// 変数(define)
		//********************************************************************************
		private enum DetailType {
			/// <summary>
			/// These values are compared with RankingPeriod._detailType, which RankingUI passes to
			/// the two text-id methods below.
			/// </summary>
			Old = 1,
			New = 2,
		}

		public TwoPick() : base() { }

		public override DisplayFormat GetDisplayFormat() {
			return DisplayFormat.Normal;
		}

		public override string GetMenuTextId() {
			return "Ranking_0004_Menu";
		}

		public override string GetHeaderTextId(int rankingDetailType) {
			// Only 2 selects the New header. The value 1 and any other value fall back to the Old
			// header.
			return rankingDetailType == (int)DetailType.New ? "Ranking_0004_Header_New" : "Ranking_0004_Header_Old";
		}

		public override string GetUnitTextId(int rankingDetailType) {
			// The unit follows the same split: 2 gives Ranking_0103, and anything else gives
			// Ranking_0101, the key the class ranking also uses.
			return rankingDetailType == (int)DetailType.New ? "Ranking_0103" : "Ranking_0101";
		}

		/// <summary>
		/// classId is ignored, so every class tab would request the same data.
		/// </summary>
		public override BaseTask GetBaseTask(int periodId, int classId) {
			var task = new TwoPickWinInfoTask();
			task.SetParameter(periodId);
			return task;
		}

		public override Scripts.Network.Data.TaskData.Ranking.Ranking GetRankingData() {
			return Data.TwoPickWinInfo;
		}

		public override List<Scripts.Network.Data.TableData.Ranking.RankingPeriod> GetPeriodList() {
			return Data.RankingPeriodList._twoPickWin;
		}

	}
}
