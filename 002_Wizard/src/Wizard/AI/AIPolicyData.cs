using System;

namespace Wizard
{
	/// <summary>
	/// One policy of an AI style: for which category, how high its priority, its type, and the
	/// argument and condition expressions (as written; AIStyleQuery evaluates them).
	/// </summary>
	public class AIPolicyData
	{
		public AIPolicyData(AIPolicyDataAsset asset)
		{
			ID = asset.ID;
			Category = ConvertStringToCategory(asset.Category);
			Priority = asset.Priority;
			AIPolicyType type;
			Type = Enum.TryParse(asset.Type, true, out type) ? type : AIPolicyType.None;
			Arg = asset.Arg ?? string.Empty;
			Cond = asset.Cond ?? string.Empty;
		}

		public int ID { get; private set; }
		public AICategory Category { get; private set; }
		public int Priority { get; private set; }
		public AIPolicyType Type { get; private set; }
		public string Arg { get; private set; }
		public string Cond { get; private set; }

		/// <summary>
		/// A category name (ALL, ELF, ... or the class id); anything else is NONE.
		/// </summary>
		public static AICategory ConvertStringToCategory(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return AICategory.ALL;
			}
			AICategory category;
			if (Enum.TryParse(text.Trim(), true, out category) && Enum.IsDefined(typeof(AICategory), category))
			{
				return category;
			}
			return AICategory.NONE;
		}

		/// <summary>
		/// The category of a class id (0 or unknown: ALL).
		/// </summary>
		public static AICategory ConvertClassIdToCategory(int classId)
		{
			if (classId > (int)AICategory.ALL && classId < (int)AICategory.NONE)
			{
				return (AICategory)classId;
			}
			return AICategory.ALL;
		}

		public bool IsApplicable(AICategory category)
		{
			return Category == AICategory.ALL || Category == category;
		}
	}
}
