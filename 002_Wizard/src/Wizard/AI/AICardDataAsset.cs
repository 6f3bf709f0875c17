using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// One row of an AI card data file: the card id, then its tags as repeated type, argument and
	/// condition columns (a blank type ends the row's tags).
	/// </summary>
	public class AICardDataAsset
	{
		public AICardDataAsset(string[] columns)
		{
			CardID = AIScriptParser.ParseInt(columns[0]);
			Tags = new List<AIPlayTagAsset>();
			for (int i = 1; i < columns.Length; i += 3)
			{
				if (string.IsNullOrEmpty(columns[i]))
				{
					break;
				}
				var tag = new AIPlayTagAsset();
				tag.Type = columns[i].Trim();
				tag.Arg = i + 1 < columns.Length ? columns[i + 1].Trim() : string.Empty;
				tag.Condition = i + 2 < columns.Length ? columns[i + 2].Trim() : string.Empty;
				Tags.Add(tag);
			}
		}

		public int CardID { get; private set; }

		public List<AIPlayTagAsset> Tags { get; private set; }
	}
}
