/*
 * Defines what each ranking kind must supply to the ranking screen. This includes its list layout,
 * the system-text keys for its menu, header and score unit, the network task that fetches its
 * data, where that data can be read afterwards, and its period list.
 */
using System.Collections.Generic;

using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.Ranking;

namespace Wizard.UI.Ranking.Info {
	public abstract class InfoBase {

		//================================================================================
		// 変数(define)
		//********************************************************************************
		public enum DisplayFormat {
			Normal,
			Class,
		}

		protected InfoBase() { }

		public bool IsDisplayFormat(DisplayFormat format) {
			return GetDisplayFormat() == format;
		}

		public abstract DisplayFormat GetDisplayFormat();

		public abstract string GetMenuTextId();

		/// <summary>
		/// rankingDetailType is the shown period's _detailType; an implementation may ignore it.
		/// </summary>
		public abstract string GetHeaderTextId(int rankingDetailType);

		public abstract string GetUnitTextId(int rankingDetailType);

		public abstract BaseTask GetBaseTask(int periodId, int classId);

		public abstract Scripts.Network.Data.TaskData.Ranking.Ranking GetRankingData();

		public abstract List<RankingPeriod> GetPeriodList();

	}
}
