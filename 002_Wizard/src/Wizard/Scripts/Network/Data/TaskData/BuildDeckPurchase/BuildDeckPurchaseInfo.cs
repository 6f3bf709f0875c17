/*
 * Exposes a series list that starts empty; with no setter, callers add to it through the getter.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	public class BuildDeckPurchaseInfo
	{
		private List<BuildDeckSeriesPurchaseInfo> _seriesList = new List<BuildDeckSeriesPurchaseInfo>();

		public List<BuildDeckSeriesPurchaseInfo> seriesList	{ get { return _seriesList; } }
	}
}
