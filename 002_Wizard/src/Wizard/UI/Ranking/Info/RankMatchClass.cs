/*
 * Describes the rank-match class-win ranking, the kind RankingUI shows with the class layout,
 * where a class tab is chosen before a period's data is fetched.
 */
using System.Collections.Generic;

using Wizard.Scripts.Network.Data.TaskData.Ranking;
using Wizard.Scripts.Network.Task.Ranking;

namespace Wizard.UI.Ranking.Info {
	public class RankMatchClass : InfoBase {

		public RankMatchClass() : base() { }

		public override DisplayFormat GetDisplayFormat() {
			return DisplayFormat.Class;
		}

		public override string GetMenuTextId() {
			return "Ranking_0003_Menu";
		}

		public override string GetHeaderTextId(int rankingDetailType) {
			return "Ranking_0003_Header";
		}

		public override string GetUnitTextId(int rankingDetailType) {
			return "Ranking_0101";
		}

		/// <summary>
		/// classId is sent to the server here. RankingUI passes its zero-based tab index plus one,
		/// so the first tab sends 1.
		/// </summary>
		public override BaseTask GetBaseTask(int periodId, int classId) {
			var task = new RankMatchClassWinInfoTask();
			task.SetParameter(periodId, classId);
			return task;
		}

		public override Scripts.Network.Data.TaskData.Ranking.Ranking GetRankingData() {
			return Data.RankMatchClassWinInfo;
		}

		public override List<Scripts.Network.Data.TableData.Ranking.RankingPeriod> GetPeriodList() {
			return Data.RankingPeriodList._rankMatchClassWin;
		}

	}
}
