using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The AI's data: the card data of each AI deck, the common card data, the play styles, the
	/// emote sets and the execute lines, read from the AI master files (Master/ai/...) on first
	/// use. Deck and emote files are those the file lists name.
	/// </summary>
	public partial class AIDataLibrary
	{
		private const string ROOT = "Master/ai/";

		private bool _isLoaded;
		private AIDeckFileNameList _deckFileNameList;
		private AIEmoteFileNameList _emoteFileNameList;
		private readonly Dictionary<string, List<AICardDataAsset>> _deckAssets = new Dictionary<string, List<AICardDataAsset>>();
		private readonly Dictionary<string, AIDeckData> _decks = new Dictionary<string, AIDeckData>();
		private readonly Dictionary<string, List<AIPolicyData>> _styles = new Dictionary<string, List<AIPolicyData>>();
		private readonly Dictionary<string, List<AIEmoteDataAsset>> _emoteSets = new Dictionary<string, List<AIEmoteDataAsset>>();
		private List<AICardDataAsset> _allyCommonAssets = new List<AICardDataAsset>();
		private Dictionary<int, AICardData> _commonDic;
		private List<AIPolicyData> _commonStyle = new List<AIPolicyData>();
		private List<AIExecuteDamageDataAsset> _executeLines = new List<AIExecuteDamageDataAsset>();

		public AIDeckFileNameList DeckFileNameList
		{
			get { Load(); return _deckFileNameList; }
		}

		public AIEmoteFileNameList EmoteFileNameList
		{
			get { Load(); return _emoteFileNameList; }
		}

		private static ArrayList ReadCsv(string name)
		{
			var text = Resources.Load<TextAsset>(ROOT + name);
			return Utility.ConvertCSV(text == null ? string.Empty : text.text);
		}

		private static IEnumerable<string[]> Rows(string name)
		{
			foreach (ArrayList row in ReadCsv(name))
			{
				yield return (string[])row.ToArray(typeof(string));
			}
		}

		private static string StripRoot(string name)
		{
			return name != null && name.StartsWith("ai/") ? name.Substring(3) : name;
		}

		/// <summary>
		/// Reads the AI master files once.
		/// </summary>
		public void Load()
		{
			if (_isLoaded)
			{
				return;
			}
			_isLoaded = true;
			_deckFileNameList = new AIDeckFileNameList(ReadCsv("ai_deck_filelist"));
			foreach (string name in _deckFileNameList.GetFileNameList())
			{
				_deckAssets[name] = Rows(name).Select(r => new AICardDataAsset(r)).ToList();
			}
			_emoteFileNameList = new AIEmoteFileNameList(ReadCsv("ai_emote_filelist"));
			foreach (string name in _emoteFileNameList.GetFileNameList())
			{
				_emoteSets[name] = Rows(name).Select(r => new AIEmoteDataAsset(r)).ToList();
			}
			_allyCommonAssets = Rows("ai_ally_common").Select(r => new AICardDataAsset(r)).ToList();
			_commonDic = new Dictionary<int, AICardData>();
			foreach (var asset in Rows("ai_common").Select(r => new AICardDataAsset(r)))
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
			_commonStyle = Rows("ai_style_common").Select(r => new AIPolicyData(new AIPolicyDataAsset(r))).ToList();
			_executeLines = Rows("ai_execute_line").Select(r => new AIExecuteDamageDataAsset(r)).ToList();
		}

		/// <summary>
		/// The card data of an AI deck by its file name (with or without "ai/"); null when unknown.
		/// </summary>
		public AIDeckData SearchDeckData(string deckName)
		{
			Load();
			string name = StripRoot(deckName);
			AIDeckData deck;
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (_decks.TryGetValue(name, out deck))
			{
				return deck;
			}
			List<AICardDataAsset> assets;
			if (!_deckAssets.TryGetValue(name, out assets))
			{
				return null;
			}
			deck = new AIDeckData();
			foreach (var asset in assets)
			{
				deck.RegisterCardData(asset, _allyCommonAssets.FirstOrDefault(a => a.CardID == asset.CardID));
			}
			_decks.Add(name, deck);
			return deck;
		}

		public Dictionary<int, AICardData> GetCommonDic()
		{
			Load();
			return _commonDic;
		}

		public List<AIPolicyData> GetCommonStyle()
		{
			Load();
			return _commonStyle;
		}

		/// <summary>
		/// The policies of a style file: ai_style_NAME, where a deck file name ai_deck_NAME names
		/// its deck's style; null when there is none.
		/// </summary>
		public List<AIPolicyData> SearchDeckStyle(string styleName)
		{
			Load();
			string name = StripRoot(styleName);
			if (name != null && name.StartsWith("ai_deck_"))
			{
				name = name.Substring("ai_deck_".Length);
			}
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			List<AIPolicyData> style;
			if (!_styles.TryGetValue(name, out style))
			{
				var text = Resources.Load<TextAsset>(ROOT + "ai_style_" + name);
				style = text == null || string.IsNullOrEmpty(text.text) ? null
					: Rows("ai_style_" + name).Select(r => new AIPolicyData(new AIPolicyDataAsset(r))).ToList();
				_styles[name] = style;
			}
			return style;
		}

		/// <summary>
		/// The rows of an emote file by its name; null when unknown.
		/// </summary>
		public List<AIEmoteDataAsset> SearchEmoteSet(string emoteName)
		{
			Load();
			List<AIEmoteDataAsset> set;
			return _emoteSets.TryGetValue(StripRoot(emoteName) ?? string.Empty, out set) ? set : null;
		}

		/// <summary>
		/// The execute lines for a player's class: the class's own rows first, then the common ones.
		/// </summary>
		public AIExecuteLineData CreateExecuteLineData(int playerClassId)
		{
			Load();
			var category = AIPolicyData.ConvertClassIdToCategory(playerClassId);
			var data = new AIExecuteLineData(new List<AICategory> { category, AICategory.ALL });
			var rows = _executeLines.Where(a => AIPolicyData.ConvertStringToCategory(a.Category) == category && category != AICategory.ALL).ToList();
			rows.AddRange(_executeLines.Where(a => AIPolicyData.ConvertStringToCategory(a.Category) == AICategory.ALL));
			data.CreateFromAsset(rows);
			return data;
		}
	}
}
