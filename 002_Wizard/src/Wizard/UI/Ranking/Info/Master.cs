/*
 * Describes the master-point ranking: normal list layout, fixed text keys for every detail type,
 * and a MasterPointInfoTask built from the period id alone.
 */
using System.Collections.Generic;

using Wizard.Scripts.Network.Data.TaskData.Ranking;
using Wizard.Scripts.Network.Task.Ranking;

namespace Wizard.UI.Ranking.Info {
	public class Master : InfoBase {

		public Master() : base() { }

		public override DisplayFormat GetDisplayFormat() {
			return DisplayFormat.Normal;
		}

		public override string GetMenuTextId() {
			return "Ranking_0002_Menu";
		}

		public override string GetHeaderTextId(int rankingDetailType) {
			return "Ranking_0002_Header";
		}

		public override string GetUnitTextId(int rankingDetailType) {
			return "Ranking_0102";
		}

		/// <summary>
		/// classId is ignored here. The task is only built, and RankingUI connects it.
		/// </summary>
		public override BaseTask GetBaseTask(int periodId, int classId) {
			var task = new MasterPointInfoTask();
			task.SetParameter(periodId);
			return task;
		}

		/// <summary>
		/// RankingUI reads this right after a fetch and caches whatever it returns at that moment.
		/// </summary>
		public override Scripts.Network.Data.TaskData.Ranking.Ranking GetRankingData() {
			return Data.MasterPointInfo;
		}

		public override List<Scripts.Network.Data.TableData.Ranking.RankingPeriod> GetPeriodList() {
			return Data.RankingPeriodList._masterPoint;
		}

	}
}
