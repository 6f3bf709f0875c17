using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The AI's data of one card: the tag rows of its data row, with those of a merged common row
	/// after the card's own. AIParamQuery reads them as tags.
	/// </summary>
	public class AICardData
	{
		private readonly List<AIPlayTagAsset> _tagAssets = new List<AIPlayTagAsset>();

		public AICardData(AICardDataAsset asset)
		{
			CardID = asset.CardID;
			_tagAssets.AddRange(asset.Tags);
		}

		public int CardID { get; private set; }

		public List<AIPlayTagAsset> TagAssets { get { return _tagAssets; } }

		public void MergeCardDataAsset(AICardDataAsset asset)
		{
			_tagAssets.AddRange(asset.Tags);
		}
	}
}
