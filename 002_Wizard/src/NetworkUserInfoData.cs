using System;
using System.Collections.Generic;

/// <summary>
/// The two sides of a network battle as the realtime server describes them ("selfInfo",
/// "oppoInfo", "selfDeck", "turnState"): profiles, class and skin, sleeves, decks, the stage, the
/// shared random seed and who goes first. A watcher or a replay sees the owner as "self".
/// </summary>
public class NetworkUserInfoData
{
	/// <summary>Whose turn it is, as TurnState holds it.</summary>
	public enum TurnPlayerState
	{
		My = 0,
		Opponent = 1,
	}

	private const string KEY_VIEWER_ID = "viewerId";
	private const string KEY_USER_NAME = "userName";
	private const string KEY_CLASS_ID = "classId";
	private const string KEY_CHARA_ID = "charaId";
	private const string KEY_SLEEVE_ID = "sleeveId";
	private const string KEY_EMBLEM_ID = "emblemId";
	private const string KEY_DEGREE_ID = "degreeId";
	private const string KEY_COUNTRY_CODE = "country_code";
	private const string KEY_RANK = "rank";
	private const string KEY_BATTLE_POINT = "battlePoint";
	private const string KEY_MASTER_POINT = "masterPoint";
	private const string KEY_IS_MASTER_RANK = "isMasterRank";
	private const string KEY_IS_OFFICIAL = "isOfficial";
	private const string KEY_FIELD_ID = "fieldId";
	private const string KEY_SEED = "seed";
	private const string KEY_DECK = "deck";
	private const string KEY_DECK_INDEX = "idx";
	private const string KEY_DECK_CARD_ID = "cardId";

	private Dictionary<string, object> _selfInfo = new Dictionary<string, object>();
	private Dictionary<string, object> _oppoInfo = new Dictionary<string, object>();
	private List<CardDataModel> _selfDeck = new List<CardDataModel>();
	private List<CardDataModel> _oppoDeck = new List<CardDataModel>();

	/// <summary>The opening cards each side drew (deck positions and ids), when the server told them.</summary>
	public List<CardDataModel> _selfFirstCards = new List<CardDataModel>();
	public List<CardDataModel> _oppoFirstCards = new List<CardDataModel>();

	/// <summary>
	/// Whose turn it is (TurnPlayerState): before the battle, 0 when "self" goes first and 1 when
	/// second.
	/// </summary>
	public int TurnState { get; set; }

	/// <summary>Whether the opening cards of both sides are known (a watcher asks the server for them).</summary>
	public bool IsFirstCardDataSet { get; private set; }

	public void SetSelfInfo(Dictionary<string, object> info)
	{
		_selfInfo = info ?? new Dictionary<string, object>();
		object deck;
		if (_selfInfo.TryGetValue(KEY_DECK, out deck) && deck is List<object>)
		{
			SetSelfDeck((List<object>)deck);
		}
	}

	public void SetOpponentInfo(Dictionary<string, object> info)
	{
		_oppoInfo = info ?? new Dictionary<string, object>();
		object deck;
		if (_oppoInfo.TryGetValue(KEY_DECK, out deck) && deck is List<object>)
		{
			SetOppoDeck((List<object>)deck);
		}
	}

	public void SetSelfDeck(List<object> deck)
	{
		_selfDeck = ParseDeck(deck);
	}

	public void SetOppoDeck(List<object> deck)
	{
		_oppoDeck = ParseDeck(deck);
	}

	/// <summary>Marks the opening cards in _selfFirstCards and _oppoFirstCards as known.</summary>
	public void SetFirstCardData()
	{
		IsFirstCardDataSet = _selfFirstCards.Count > 0 && _oppoFirstCards.Count > 0;
	}

	/// <summary>A deck sent as a list of {"idx": 1-based position, "cardId": card id}.</summary>
	private static List<CardDataModel> ParseDeck(List<object> deck)
	{
		var list = new List<CardDataModel>();
		if (deck == null)
		{
			return list;
		}
		foreach (object item in deck)
		{
			var entry = item as Dictionary<string, object>;
			if (entry == null)
			{
				continue;
			}
			var card = new CardDataModel();
			card.Index = GetInt(entry, KEY_DECK_INDEX);
			card.CardId = GetInt(entry, KEY_DECK_CARD_ID);
			list.Add(card);
		}
		return list;
	}

	private static int GetInt(Dictionary<string, object> info, string key)
	{
		object value;
		if (info == null || !info.TryGetValue(key, out value) || value == null)
		{
			return 0;
		}
		if (value is bool)
		{
			return (bool)value ? 1 : 0;
		}
		int number;
		return int.TryParse(value.ToString(), out number) ? number : Convert.ToInt32(Convert.ToDouble(value));
	}

	private static string GetString(Dictionary<string, object> info, string key)
	{
		object value;
		if (info == null || !info.TryGetValue(key, out value) || value == null)
		{
			return string.Empty;
		}
		return value.ToString();
	}

	#region 自分
	public List<CardDataModel> GetSelfDeck() { return _selfDeck; }
	public int GetSelfViewerId() { return GetInt(_selfInfo, KEY_VIEWER_ID); }
	public string GetSelfName() { return GetString(_selfInfo, KEY_USER_NAME); }
	public int GetSelfClassId() { return GetInt(_selfInfo, KEY_CLASS_ID); }
	public int GetSelfCharaId() { return GetInt(_selfInfo, KEY_CHARA_ID); }
	public int GetSelfSleeveId() { return GetInt(_selfInfo, KEY_SLEEVE_ID); }
	public int GetSelfEmblemId() { return GetInt(_selfInfo, KEY_EMBLEM_ID); }
	public int GetSelfDegreeId() { return GetInt(_selfInfo, KEY_DEGREE_ID); }
	public string GetSelfCountryCode() { return GetString(_selfInfo, KEY_COUNTRY_CODE); }
	public int GetSelfRank() { return GetInt(_selfInfo, KEY_RANK); }
	public int GetSelfBattlePoint() { return GetInt(_selfInfo, KEY_BATTLE_POINT); }
	public bool GetSelfIsOfficialUser() { return GetInt(_selfInfo, KEY_IS_OFFICIAL) == 1; }
	#endregion

	#region 相手
	public List<CardDataModel> GetOpponentDeck() { return _oppoDeck; }
	public int GetOpponentViewerId() { return GetInt(_oppoInfo, KEY_VIEWER_ID); }
	public string GetOpponentName() { return GetString(_oppoInfo, KEY_USER_NAME); }
	public int GetOpponentClassId() { return GetInt(_oppoInfo, KEY_CLASS_ID); }
	public int GetOpponentCharaId() { return GetInt(_oppoInfo, KEY_CHARA_ID); }
	public int GetOpponentSleeveId() { return GetInt(_oppoInfo, KEY_SLEEVE_ID); }
	public int GetOpponentEmblemId() { return GetInt(_oppoInfo, KEY_EMBLEM_ID); }
	public int GetOpponentDegreeId() { return GetInt(_oppoInfo, KEY_DEGREE_ID); }
	public string GetOpponentCountryCode() { return GetString(_oppoInfo, KEY_COUNTRY_CODE); }
	public int GetOpponentRank() { return GetInt(_oppoInfo, KEY_RANK); }
	public int GetOpponentBattlePoint() { return GetInt(_oppoInfo, KEY_BATTLE_POINT); }
	public int GetOpponentMasterPoint() { return GetInt(_oppoInfo, KEY_MASTER_POINT); }
	public bool GetOpponentIsMasterRank() { return GetInt(_oppoInfo, KEY_IS_MASTER_RANK) == 1; }
	public bool GetOpponentIsOfficialUser() { return GetInt(_oppoInfo, KEY_IS_OFFICIAL) == 1; }
	#endregion

	/// <summary>The stage both sides fight on (the same in both infos).</summary>
	public int GetFieldId()
	{
		return _selfInfo.ContainsKey(KEY_FIELD_ID) ? GetInt(_selfInfo, KEY_FIELD_ID) : GetInt(_oppoInfo, KEY_FIELD_ID);
	}

	/// <summary>The random seed both sides share.</summary>
	public int GetRandomSeed()
	{
		return _selfInfo.ContainsKey(KEY_SEED) ? GetInt(_selfInfo, KEY_SEED) : GetInt(_oppoInfo, KEY_SEED);
	}
}
