using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// The AI's data as the master loader read it (Data.Master: the AI deck, common, ally common,
	/// style, emote and execute-line files): the card data of each AI deck, the common card data,
	/// the policies and the emote sets. Names are the file names of the lists, with or without
	/// "ai/" (the master's keys carry it). Built anew when the master is loaded anew.
	/// </summary>
	public partial class AIDataLibrary
	{
		private const string ROOT = "ai/";

		private Master _master;
		private readonly Dictionary<string, AIDeckData> _decks = new Dictionary<string, AIDeckData>();
		private Dictionary<int, AICardData> _commonDic;
		private List<AIPolicyData> _commonStyle;

		/// <summary>
		/// The current master; the data built from an earlier one is dropped.
		/// </summary>
		private Master Source
		{
			get
			{
				if (_master != Data.Master)
				{
					_master = Data.Master;
					_decks.Clear();
					_commonDic = null;
					_commonStyle = null;
				}
				return _master;
			}
		}

		private static string Key(string name)
		{
			return name.StartsWith(ROOT) ? name : ROOT + name;
		}

		private static T Find<T>(Dictionary<string, T> dic, string name) where T : class
		{
			T value;
			return dic != null && !string.IsNullOrEmpty(name) && dic.TryGetValue(Key(name), out value) ? value : null;
		}

		/// <summary>
		/// The card data of an AI deck by its file name; null when unknown.
		/// </summary>
		public AIDeckData SearchDeckData(string deckName)
		{
			var master = Source;
			var assets = master == null ? null : Find(master.AIDeckDic, deckName);
			if (assets == null)
			{
				return null;
			}
			AIDeckData deck;
			if (!_decks.TryGetValue(Key(deckName), out deck))
			{
				var allyCommon = master.AIAllyCommonDataList ?? new List<AICardDataAsset>();
				deck = new AIDeckData();
				foreach (var asset in assets)
				{
					deck.RegisterCardData(asset, allyCommon.FirstOrDefault(a => a.CardID == asset.CardID));
				}
				_decks.Add(Key(deckName), deck);
			}
			return deck;
		}

		/// <summary>
		/// The common card data by card id, rows of one card merged.
		/// </summary>
		public Dictionary<int, AICardData> GetCommonDic()
		{
			var master = Source;
			if (_commonDic == null)
			{
				_commonDic = new Dictionary<int, AICardData>();
				foreach (var asset in master == null || master.AICommonDataList == null ? new List<AICardDataAsset>() : master.AICommonDataList)
				{
					AICardData data;
					if (_commonDic.TryGetValue(asset.CardID, out data))
					{
						data.MergeCardDataAsset(asset);
					}
					else
					{
						_commonDic.Add(asset.CardID, new AICardData(asset));
					}
				}
			}
			return _commonDic;
		}

		public List<AIPolicyData> GetCommonStyle()
		{
			var master = Source;
			if (_commonStyle == null)
			{
				_commonStyle = master == null || master.AIStyleCommonDataList == null ? new List<AIPolicyData>()
					: master.AIStyleCommonDataList.Select(a => new AIPolicyData(a)).ToList();
			}
			return _commonStyle;
		}

		/// <summary>
		/// The policies of a style file the master read; null when there is none.
		/// </summary>
		public List<AIPolicyData> SearchDeckStyle(string styleName)
		{
			var master = Source;
			var assets = master == null ? null : Find(master.AIStyleDic, styleName);
			return assets == null ? null : assets.Select(a => new AIPolicyData(a)).ToList();
		}

		/// <summary>
		/// The rows of an emote file by its name; null when unknown.
		/// </summary>
		public List<AIEmoteDataAsset> SearchEmoteSet(string emoteName)
		{
			var master = Source;
			return master == null ? null : Find(master.AIEmoteDic, emoteName);
		}

		/// <summary>
		/// The execute lines for a player's class: the class's own rows first, then the common ones.
		/// </summary>
		public AIExecuteLineData CreateExecuteLineData(int playerClassId)
		{
			var master = Source;
			var lines = master == null || master.AIExecuteLineList == null ? new List<AIExecuteDamageDataAsset>() : master.AIExecuteLineList;
			var category = AIPolicyData.ConvertClassIdToCategory(playerClassId);
			var data = new AIExecuteLineData(new List<AICategory> { category, AICategory.ALL });
			var rows = lines.Where(a => AIPolicyData.ConvertStringToCategory(a.Category) == category && category != AICategory.ALL).ToList();
			rows.AddRange(lines.Where(a => AIPolicyData.ConvertStringToCategory(a.Category) == AICategory.ALL));
			data.CreateFromAsset(rows);
			return data;
		}
	}
}
