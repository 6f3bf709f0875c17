using System.Collections;
using System.Collections.Generic;
using Cute;

namespace Wizard
{
	/// <summary>
	/// Chapter titles and summaries of the story, read from the story text scenario_summary (CSV:
	/// quest id, chapter id, title, past summary, summary before the chapter, summary after it).
	/// Loading starts on construction; IsValid turns true once the table is read. Dispose releases
	/// the loaded text.
	/// </summary>
	public class ScenarioSummary
	{
		public class Data
		{
			public string Title;

			/// <summary>The story so far, shown when a cleared chapter is replayed.</summary>
			public string PastSummary;

			public string BeforeSummary;

			public string AfterSummary;
		}

		private const string FILE_NAME = "scenario_summary";

		private readonly Dictionary<long, Data> _dataDict = new Dictionary<long, Data>();

		private readonly List<string> _unloadList = new List<string>();

		public bool IsValid { get; private set; }

		public ScenarioSummary()
		{
			Cute.ResourcesManager resourcesManager = Toolbox.ResourcesManager;
			string assetTypePath = resourcesManager.GetAssetTypePath(FILE_NAME, Cute.ResourcesManager.AssetLoadPathType.StoryText);
			_unloadList.Add(assetTypePath);
			resourcesManager.StartCoroutine_LoadAssetGroupAsync(_unloadList, delegate
			{
				UnityEngine.TextAsset textAsset = resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(FILE_NAME, Cute.ResourcesManager.AssetLoadPathType.StoryText, true), true, false) as UnityEngine.TextAsset;
				if (textAsset != null)
				{
					Read(Utility.ConvertCSV(textAsset.ToString(), true));
				}
				IsValid = true;
			}, true);
		}

		private void Read(ArrayList csvData)
		{
			foreach (ArrayList item in csvData)
			{
				string[] array = (string[])item.ToArray(typeof(string));
				int questId;
				int chapterId;
				if (array.Length < 6 || !int.TryParse(array[0], out questId) || !int.TryParse(array[1], out chapterId))
				{
					continue;
				}
				Data data = new Data();
				data.Title = array[2];
				data.PastSummary = array[3];
				data.BeforeSummary = array[4];
				data.AfterSummary = array[5];
				_dataDict[Key(questId, chapterId)] = data;
			}
		}

		private static long Key(int questId, int chapterId)
		{
			return ((long)questId << 32) | (uint)chapterId;
		}

		/// <summary>The chapter's texts; null when the table has none.</summary>
		public Data GetData(int questId, int chapterId)
		{
			Data value;
			_dataDict.TryGetValue(Key(questId, chapterId), out value);
			return value;
		}

		public void Dispose()
		{
			Toolbox.ResourcesManager.RemoveAssetGroup(_unloadList);
			_unloadList.Clear();
			_dataDict.Clear();
		}
	}
}
