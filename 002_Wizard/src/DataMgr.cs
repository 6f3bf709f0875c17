using System.Collections.Generic;
using System.Linq;
using LitJson;
using Wizard;

/// <summary>
/// The user's data between the screens: owned cards, decks, class progress, and the sides
/// (character, deck, sleeve, emotions) of the battle about to start.
/// </summary>
public class DataMgr : DataMgrBase
{
	/// <summary>
	/// The kind of the battle being set up.
	/// </summary>
	public enum BattleType
	{
		NONE = 0,
		QUEST,
		PRACTICE,
		FREEBATTLE,
		RANKBATTLE,
		ROOMBATTLE,
		TWO_PICK,
		ROOMTWOPICK,
		TWOPICKBACKDRAFT,
	}

	/// <summary>Sleeve used when a deck names none or one the master doesn't hold.</summary>
	public const int DEFAULT_SLEEVE_ID = DeckData.DEFAULT_SLEEVE_ID;

	public BattleType m_BattleType = BattleType.NONE;

	/// <summary>Default deck of each class, by class id.</summary>
	public Dictionary<int, DeckData> m_DefaultDeckDataDict = new Dictionary<int, DeckData>();
	/// <summary>Class ids that have a default deck, in server order.</summary>
	public IList<int> m_DefaultDeckIdList = new List<int>();

	/// <summary>Cards the user marked as favourite (protected from destruct).</summary>
	public List<int> FavoriteCardList = new List<int>();

	/// <summary>The story (quest id) chosen in the story class select.</summary>
	public int SelectedClassCharID;

	/// <summary>Degree shown for the practice opponent.</summary>
	public int PracticeDifficultyDegreeId;

	/// <summary>Enemy AI settings of the battle being set up.</summary>
	public int m_EnemyAIDeckLevel;
	public int m_EnemyAILogicLevel;
	public int m_EnemyAIMaxLife;

	/// <summary>The AI's decks, styles and emotes for AI battles.</summary>
	public AIDataLibrary m_AIDataLibrary = new AIDataLibrary();

	/// <summary>The deck of a room two pick draft.</summary>
	public DeckData _roomTwoPickDeckData;

	private IDictionary<int, int> _userOwnCardData = new Dictionary<int, int>();
	private IList<int> _userOwnCardIdList = new List<int>();
	private readonly Dictionary<int, PlayerPrm> _allPrm = new Dictionary<int, PlayerPrm>();
	private readonly Dictionary<CardBasePrm.ClanType, List<int>> _userClanCardDict = new Dictionary<CardBasePrm.ClanType, List<int>>();

	private readonly List<DeckData> _customDeckList = new List<DeckData>();
	private readonly List<DeckData> _conventionDeckList = new List<DeckData>();
	private IDictionary<int, IList<int>> _defaultCachedDeckList = new Dictionary<int, IList<int>>();
	private readonly HashSet<int> _maintenanceCardIds = new HashSet<int>();

	private readonly Dictionary<int, ClassCharaPrm> _classPrm = new Dictionary<int, ClassCharaPrm>();

	private int _selectDeckId;
	private bool _isSelectDefDeck;

	private int _playerCharaId;
	private int _enemyCharaId;
	private int _playerSleeveId = DEFAULT_SLEEVE_ID;
	private int _enemySleeveId = DEFAULT_SLEEVE_ID;
	private string _playerEmotionId = string.Empty;
	private string _enemyEmotionId = string.Empty;
	private int _quest3DFieldId;

	private List<int> _currentDeckData = new List<int>();
	private List<int> _currentEnemyDeckData = new List<int>();
	private List<CardMaster.CardParameter> _playerDeckParameters = new List<CardMaster.CardParameter>();
	private List<CardMaster.CardParameter> _enemyDeckParameters = new List<CardMaster.CardParameter>();
	private ClassCharacterMasterData _enemyClassData;

	#region battle types

	public static bool IsTwoPickBattleType(BattleType type)
	{
		return type == BattleType.TWO_PICK || type == BattleType.ROOMTWOPICK || type == BattleType.TWOPICKBACKDRAFT;
	}

	public static bool IsRoomBattleType(BattleType type)
	{
		return type == BattleType.ROOMBATTLE || type == BattleType.ROOMTWOPICK || type == BattleType.TWOPICKBACKDRAFT;
	}

	/// <summary>Battles played against another user through the realtime server.</summary>
	public static bool IsNetworkBattleType(BattleType type)
	{
		return type == BattleType.FREEBATTLE || type == BattleType.RANKBATTLE || IsRoomBattleType(type) || type == BattleType.TWO_PICK;
	}

	public bool IsTwoPickBattleType()
	{
		return IsTwoPickBattleType(m_BattleType);
	}

	public bool IsRoomBattleType()
	{
		return IsRoomBattleType(m_BattleType);
	}

	/// <summary>
	/// The name of a battle kind as the servers number it (replays, histories).
	/// </summary>
	public string GetBattleNameFromMatchType(int matchType)
	{
		return Data.SystemText.Get("BattleName_" + matchType.ToString("00"));
	}

	#endregion

	#region cards

	/// <summary>
	/// The sleeve id itself when the master has it, else the default sleeve.
	/// </summary>
	public static int GetAbleSleeveId(int sleeveId)
	{
		Wizard.Master master = Data.Master;
		if (master == null || master.SleeveIdDic == null || master.SleeveIdDic.ContainsKey(sleeveId))
		{
			return sleeveId;
		}
		return DEFAULT_SLEEVE_ID;
	}

	public void SetUserOwnCardData(IDictionary<int, int> ownCardData)
	{
		_userOwnCardData = ownCardData;
	}

	/// <summary>Number of copies owned, by card id.</summary>
	public IDictionary<int, int> GetUserOwnCardData()
	{
		return _userOwnCardData;
	}

	public void SetUserOwnCardIdList(IList<int> ownCardIdList)
	{
		_userOwnCardIdList = ownCardIdList;
	}

	/// <summary>Ids of the cards owned, in the order they were got.</summary>
	public IList<int> GetUserOwnCardIdList()
	{
		return _userOwnCardIdList;
	}

	public int GetPossessionCardNum(int cardId)
	{
		int num;
		return _userOwnCardData.TryGetValue(cardId, out num) ? num : 0;
	}

	public void IncreseUserOwnCardData(int cardId, int count)
	{
		_userOwnCardData[cardId] = GetPossessionCardNum(cardId) + count;
		if (!_userOwnCardIdList.Contains(cardId))
		{
			_userOwnCardIdList.Add(cardId);
		}
	}

	/// <summary>
	/// One copy less; the last copy removes the card.
	/// </summary>
	public void ReduceUserOwnCardData(int cardId)
	{
		int num = GetPossessionCardNum(cardId) - 1;
		if (num > 0)
		{
			_userOwnCardData[cardId] = num;
			return;
		}
		_userOwnCardData.Remove(cardId);
		_userOwnCardIdList.Remove(cardId);
	}

	/// <summary>
	/// Makes the card state of every card of the master; owned cards start without NEW.
	/// </summary>
	public void InitAllCard()
	{
		_allPrm.Clear();
		foreach (CardMaster.CardParameter parameter in CardMaster.GetInstance().GetAllCardParameters())
		{
			PlayerPrm prm = new PlayerPrm();
			prm.SetParameter(parameter.CardId, parameter.CharType, parameter.Clan);
			prm.SetIsNew(false);
			_allPrm[parameter.CardId] = prm;
		}
	}

	/// <summary>
	/// The card state of a card; made on demand for a card added to the master later.
	/// </summary>
	public PlayerPrm GetAllPrm(int cardId)
	{
		PlayerPrm prm;
		if (!_allPrm.TryGetValue(cardId, out prm))
		{
			prm = new PlayerPrm();
			CardMaster.CardParameter parameter = CardMaster.GetInstance().GetCardParameterFromId(cardId);
			if (parameter != null)
			{
				prm.SetParameter(parameter.CardId, parameter.CharType, parameter.Clan);
			}
			_allPrm[cardId] = prm;
		}
		return prm;
	}

	/// <summary>
	/// Marks the sleeves the user owns as acquired.
	/// </summary>
	public void InitAllSleeves()
	{
		Wizard.Master master = Data.Master;
		if (master == null || master.SleeveIdDic == null || Data.Load.data == null || Data.Load.data.user_sleeve_list == null)
		{
			return;
		}
		foreach (int sleeveId in Data.Load.data.user_sleeve_list)
		{
			if (master.SleeveIdDic.ContainsKey(sleeveId))
			{
				master.SleeveIdDic[sleeveId].Acquired();
				master.SleeveIdDic[sleeveId].UnsetNew();
			}
		}
	}

	/// <summary>
	/// Sorts the owned cards by clan.
	/// </summary>
	public void SetUserClanCardDict(IList<int> ownCardList)
	{
		_userClanCardDict.Clear();
		foreach (int cardId in ownCardList)
		{
			CardMaster.CardParameter parameter = CardMaster.GetInstance().GetCardParameterFromId(cardId);
			if (parameter == null)
			{
				continue;
			}
			List<int> list;
			if (!_userClanCardDict.TryGetValue(parameter.Clan, out list))
			{
				list = new List<int>();
				_userClanCardDict.Add(parameter.Clan, list);
			}
			list.Add(cardId);
		}
	}

	/// <summary>
	/// Cards under maintenance (not usable in decks), from the deck info reply.
	/// </summary>
	public void SetMaintenanceCardIds(JsonData cardIds)
	{
		_maintenanceCardIds.Clear();
		if (cardIds == null || !cardIds.IsArray)
		{
			return;
		}
		for (int i = 0; i < cardIds.Count; i++)
		{
			_maintenanceCardIds.Add(cardIds[i].ToInt());
		}
	}

	public bool IsMaintenanceCard(int cardId)
	{
		return _maintenanceCardIds.Contains(cardId);
	}

	#endregion

	#region decks

	public void SetDefaultCachedDeckList(IDictionary<int, IList<int>> defaultCachedDeckList)
	{
		_defaultCachedDeckList = defaultCachedDeckList;
	}

	/// <summary>Card ids of each class's default deck, by class id.</summary>
	public IDictionary<int, IList<int>> GetDefaultDeckList()
	{
		return _defaultCachedDeckList;
	}

	/// <summary>
	/// Reads the user's decks from a reply. With isReset the list is replaced; otherwise the decks
	/// in the reply replace those with the same number and the others stay.
	/// </summary>
	public void SetCustomDeck(JsonData deckList, bool isReset, bool isConvention)
	{
		List<DeckData> list = isConvention ? _conventionDeckList : _customDeckList;
		if (isReset)
		{
			list.Clear();
		}
		foreach (JsonData json in EnumerateDecks(deckList))
		{
			DeckData deck = CreateDeckData(json);
			int index = list.FindIndex(d => d.GetDeckID() == deck.GetDeckID());
			if (index >= 0)
			{
				list[index] = deck;
			}
			else
			{
				list.Add(deck);
			}
		}
		list.Sort((a, b) => a.GetDeckID().CompareTo(b.GetDeckID()));
	}

	/// <summary>
	/// Reads the convention decks from a whole reply ({"data": {"user_deck": ...}}).
	/// </summary>
	public void SetConventionDeck(JsonData response, bool isReset)
	{
		JsonData data = (response != null && response.IsObject && response.ContainsKey("data")) ? response["data"] : null;
		JsonData decks = (data != null && data.IsObject && data.ContainsKey("user_deck")) ? data["user_deck"] : null;
		SetCustomDeck(decks, isReset, true);
	}

	/// <summary>Classes that already have a convention deck.</summary>
	public List<int> GetConventionDeckClassList()
	{
		return _conventionDeckList.Where(d => !d.IsNoCard()).Select(d => d.GetDeckClassID()).Distinct().ToList();
	}

	public int GetCustomDeckNum(bool isConvention = false)
	{
		return (isConvention ? _conventionDeckList : _customDeckList).Count;
	}

	/// <summary>The deck at a position of the list; null past its end.</summary>
	public DeckData GetCustomDeck_UsingOffset(int offset, bool isConvention = false)
	{
		List<DeckData> list = isConvention ? _conventionDeckList : _customDeckList;
		return (offset >= 0 && offset < list.Count) ? list[offset] : null;
	}

	/// <summary>The deck with a deck number; null when there is none.</summary>
	public DeckData GetCustomDeck_UsingDeckId(int deckId, bool isConvention = false)
	{
		return (isConvention ? _conventionDeckList : _customDeckList).Find(d => d.GetDeckID() == deckId);
	}

	public bool HasCustomDeckById(int deckId)
	{
		return _customDeckList.Exists(d => d.GetDeckID() == deckId && !d.IsNoCard());
	}

	public void SetSelectDeckId(int deckId)
	{
		_selectDeckId = deckId;
	}

	public int GetSelectDeckId()
	{
		return _selectDeckId;
	}

	public void SetSelectDefDeck(bool isDefault)
	{
		_isSelectDefDeck = isDefault;
	}

	public bool GetSelectDefDeck()
	{
		return _isSelectDefDeck;
	}

	/// <summary>
	/// True when the selected user deck holds no cards.
	/// </summary>
	public bool IsSelectEmptyDeck()
	{
		if (_isSelectDefDeck)
		{
			return false;
		}
		DeckData deck = GetCustomDeck_UsingDeckId(_selectDeckId);
		return deck == null || deck.IsNoCard() || deck.GetCardIdList().Count == 0;
	}

	private static IEnumerable<JsonData> EnumerateDecks(JsonData deckList)
	{
		if (deckList == null)
		{
			yield break;
		}
		if (deckList.IsArray)
		{
			for (int i = 0; i < deckList.Count; i++)
			{
				yield return deckList[i];
			}
		}
		else if (deckList.IsObject)
		{
			// A single deck, or decks keyed by their number.
			if (deckList.ContainsKey("deck_no"))
			{
				yield return deckList;
				yield break;
			}
			foreach (string key in deckList.Keys)
			{
				yield return deckList[key];
			}
		}
	}

	/// <summary>
	/// One deck of a reply: deck_no, deck_name, class_id, leader_skin_id, sleeve_id,
	/// card_id_array, is_complete_deck, is_available_deck, maintenance_card_ids. An empty deck
	/// slot has no class (0) and keeps no card list.
	/// </summary>
	private static DeckData CreateDeckData(JsonData json)
	{
		DeckData deck = new DeckData();
		deck.SetDeckID(GetInt(json, "deck_no"));
		deck.SetDeckName(GetString(json, "deck_name"));
		deck.SetDeckClassID(GetInt(json, "class_id"));
		deck.SetSkinId(GetInt(json, "leader_skin_id"));
		deck.SetDeckSleeveID(json.IsObject && json.ContainsKey("sleeve_id") ? GetInt(json, "sleeve_id") : DEFAULT_SLEEVE_ID);
		deck.SetDeckIsComplete(GetInt(json, "is_complete_deck") != 0);
		deck.SetDeckIsAvailable(!json.ContainsKey("is_available_deck") || GetInt(json, "is_available_deck") != 0);
		deck.SetDeckIsDefaultDeck(false);
		List<int> cardIds = GetIntList(json, "card_id_array");
		deck.SetCardIdList(deck.GetDeckClassID() == 0 && cardIds.Count == 0 ? null : cardIds);
		List<int> maintenance = GetIntList(json, "maintenance_card_ids");
		deck.MaintenanceCardIds = maintenance.ToArray();
		return deck;
	}

	private static int GetInt(JsonData json, string key)
	{
		return (json.IsObject && json.ContainsKey(key) && json[key] != null) ? json[key].ToInt() : 0;
	}

	private static string GetString(JsonData json, string key)
	{
		return (json.IsObject && json.ContainsKey(key) && json[key] != null) ? json[key].ToString() : string.Empty;
	}

	private static List<int> GetIntList(JsonData json, string key)
	{
		List<int> list = new List<int>();
		if (json.IsObject && json.ContainsKey(key) && json[key] != null && json[key].IsArray)
		{
			for (int i = 0; i < json[key].Count; i++)
			{
				list.Add(json[key][i].ToInt());
			}
		}
		return list;
	}

	#endregion

	#region classes

	/// <summary>
	/// Reads each class's level and experience (user_class_list) and its rank match wins
	/// (user_rank_match_list).
	/// </summary>
	public void SetClassPrm(JsonData userClassList, JsonData userRankMatchList)
	{
		if (userClassList != null && userClassList.IsArray)
		{
			for (int i = 0; i < userClassList.Count; i++)
			{
				JsonData json = userClassList[i];
				ClassCharaPrm prm = GetOrCreateClassPrm(GetInt(json, "class_id"));
				prm.SetClassCharaLv(GetInt(json, "level"));
				prm.SetClassCharaExp(GetInt(json, "exp"));
				prm.SetLeaderSkinId(GetInt(json, "leader_skin_id"));
				prm.SetCurrentCharaId(0);
			}
		}
		if (userRankMatchList != null && userRankMatchList.IsArray)
		{
			for (int i = 0; i < userRankMatchList.Count; i++)
			{
				JsonData json = userRankMatchList[i];
				ClassCharaPrm prm = GetOrCreateClassPrm(GetInt(json, "class_id"));
				prm.SetClassCharaWin(GetInt(json, "win_count"));
				prm.SetClassCharaBattleCount(GetInt(json, "battle_count"));
			}
		}
	}

	private ClassCharaPrm GetOrCreateClassPrm(int classId)
	{
		ClassCharaPrm prm;
		if (!_classPrm.TryGetValue(classId, out prm))
		{
			prm = new ClassCharaPrm(classId);
			_classPrm.Add(classId, prm);
		}
		return prm;
	}

	/// <summary>The progress of a class; a class the server didn't send starts at level 0.</summary>
	public ClassCharaPrm GetClassPrm(int classId)
	{
		return GetOrCreateClassPrm(classId);
	}

	public IDictionary<int, ClassCharaPrm> GetClassPrmDictionary()
	{
		return _classPrm;
	}

	public ClassCharacterMasterData GetCharaPrmByCharaId(int charaId)
	{
		return ClassCharacters().FirstOrDefault(c => c.chara_id == charaId);
	}

	public ClassCharacterMasterData GetCharaPrmBySkinId(int skinId)
	{
		return ClassCharacters().FirstOrDefault(c => c.skin_id == skinId);
	}

	/// <summary>
	/// The class's default character; with isUserSetting the leader the user set for the class
	/// (chosen here, else the server's leader skin) when it is acquired and usable.
	/// </summary>
	public ClassCharacterMasterData GetCharaPrmByClassId(int classId, bool isUserSetting = false)
	{
		if (isUserSetting)
		{
			ClassCharaPrm prm;
			if (_classPrm.TryGetValue(classId, out prm) && (prm.GetCurrentCharaId() != 0 || prm.GetLeaderSkinId() != 0))
			{
				ClassCharacterMasterData selected = prm.GetCurrentCharaId() != 0
					? GetCharaPrmByCharaId(prm.GetCurrentCharaId())
					: GetCharaPrmBySkinId(prm.GetLeaderSkinId());
				if (selected != null && selected.class_id == classId && selected.is_usable && selected.IsAcquired)
				{
					return selected;
				}
			}
		}
		return ClassCharacters().Where(c => c.class_id == classId)
			.OrderByDescending(c => c.is_default)
			.ThenBy(c => c.chara_id)
			.FirstOrDefault();
	}

	/// <summary>Name of a clan (0 neutral, 1..7 the classes).</summary>
	public string GetClanNameByKey(int clan)
	{
		return Data.SystemText.Get("ClanName_" + clan.ToString("00"));
	}

	/// <summary>Name of a tribe; no tribe gives an empty text.</summary>
	public string GetTribeNameByKey(int tribe)
	{
		string name;
		Wizard.Master master = Data.Master;
		if (master != null && master.TribeNameDic != null && master.TribeNameDic.TryGetValue(tribe.ToString(), out name))
		{
			return name;
		}
		return string.Empty;
	}

	private static IEnumerable<ClassCharacterMasterData> ClassCharacters()
	{
		Wizard.Master master = Data.Master;
		if (master == null || master.ClassCharacterList == null)
		{
			return Enumerable.Empty<ClassCharacterMasterData>();
		}
		return master.ClassCharacterList;
	}

	#endregion

	#region battle sides

	public void SetPlayerCharaId(int charaId)
	{
		_playerCharaId = charaId;
	}

	public void SetPlayerCharaIdBySkinId(int skinId)
	{
		ClassCharacterMasterData chara = GetCharaPrmBySkinId(skinId);
		if (chara != null)
		{
			_playerCharaId = chara.chara_id;
		}
	}

	public void SetPlayerCharaIdByClassId(int classId)
	{
		ClassCharacterMasterData chara = GetCharaPrmByClassId(classId, true);
		if (chara != null)
		{
			_playerCharaId = chara.chara_id;
		}
	}

	public int GetPlayerCharaId()
	{
		return _playerCharaId;
	}

	public ClassCharacterMasterData GetPlayerCharaData()
	{
		return GetCharaPrmByCharaId(_playerCharaId);
	}

	public int GetPlayerClassId()
	{
		ClassCharacterMasterData chara = GetPlayerCharaData();
		return chara != null ? chara.class_id : 0;
	}

	public int GetPlayerSkinId()
	{
		ClassCharacterMasterData chara = GetPlayerCharaData();
		return chara != null ? chara.skin_id : 0;
	}

	public void SetEnemyCharaId(int charaId)
	{
		_enemyCharaId = charaId;
	}

	public int GetEnemyCharaId()
	{
		return _enemyCharaId;
	}

	public ClassCharacterMasterData GetEnemyCharaData()
	{
		return GetCharaPrmByCharaId(_enemyCharaId);
	}

	public int GetEnemyClassId()
	{
		ClassCharacterMasterData chara = GetEnemyCharaData();
		return chara != null ? chara.class_id : 0;
	}

	public int GetEnemySkinId()
	{
		ClassCharacterMasterData chara = GetEnemyCharaData();
		return chara != null ? chara.skin_id : 0;
	}

	/// <summary>0 when the enemy's art is drawn mirrored.</summary>
	public int GetEnemyBattleSkillReverse()
	{
		ClassCharacterMasterData chara = GetEnemyCharaData();
		return chara != null ? chara.battle_skill_reverse : 0;
	}

	/// <summary>
	/// Keeps the enemy's character data for the battle (after the enemy character is set).
	/// </summary>
	public void LoadEnemyClassData()
	{
		_enemyClassData = GetEnemyCharaData();
	}

	public void SetPlayerSleeveId(int sleeveId)
	{
		_playerSleeveId = GetAbleSleeveId(sleeveId);
	}

	public void SetEnemySleeveId(int sleeveId)
	{
		_enemySleeveId = GetAbleSleeveId(sleeveId);
	}

	/// <summary>
	/// Emotion (voice) set of a skin, by the skin id's text; empty returns to the character's own.
	/// </summary>
	public void SetPlayerEmotionId(string emotionId)
	{
		_playerEmotionId = emotionId ?? string.Empty;
	}

	public void SetEnemyEmotionId(string emotionId)
	{
		_enemyEmotionId = emotionId ?? string.Empty;
	}

	public Dictionary<ClassCharaPrm.EmotionType, Emotion> GetEmotionDataBySkinId(string skinId)
	{
		Dictionary<ClassCharaPrm.EmotionType, Emotion> dic;
		Wizard.Master master = Data.Master;
		if (master != null && master._emotionDic != null && master._emotionDic.TryGetValue(skinId, out dic))
		{
			return dic;
		}
		return new Dictionary<ClassCharaPrm.EmotionType, Emotion>();
	}

	public Dictionary<ClassCharaPrm.EmotionType, Emotion> GetPlayerEmotionData()
	{
		return GetEmotionDataBySkinId(string.IsNullOrEmpty(_playerEmotionId) ? GetPlayerSkinId().ToString() : _playerEmotionId);
	}

	public Dictionary<ClassCharaPrm.EmotionType, Emotion> GetEnemyEmotionData()
	{
		return GetEmotionDataBySkinId(string.IsNullOrEmpty(_enemyEmotionId) ? GetEnemySkinId().ToString() : _enemyEmotionId);
	}

	public void SetQuest3DFieldID(int fieldId)
	{
		_quest3DFieldId = fieldId;
	}

	/// <summary>The card ids of the player's deck for the battle.</summary>
	public void SetCurrentDeckData(IList<int> cardIds)
	{
		_currentDeckData = (cardIds != null) ? new List<int>(cardIds) : new List<int>();
	}

	public List<int> GetCurrentDeckData()
	{
		return _currentDeckData;
	}

	public void SetCurrentEnemyDeckData(IList<int> cardIds)
	{
		_currentEnemyDeckData = (cardIds != null) ? new List<int>(cardIds) : new List<int>();
	}

	public List<int> GetCurrentEnemyDeckData()
	{
		return _currentEnemyDeckData;
	}

	/// <summary>
	/// The enemy's deck for an AI battle with the AI's settings: the default deck of the enemy's
	/// class.
	/// </summary>
	public void SetCurrentEnemyDeckDataFromAIDeck(int classId, int deckLevel, int logicLevel, int maxLife)
	{
		m_EnemyAIDeckLevel = deckLevel;
		m_EnemyAILogicLevel = logicLevel;
		m_EnemyAIMaxLife = maxLife;
		IList<int> defaultDeck = null;
		if (_defaultCachedDeckList != null)
		{
			_defaultCachedDeckList.TryGetValue(classId, out defaultDeck);
		}
		SetCurrentEnemyDeckData(defaultDeck);
	}

	/// <summary>
	/// Builds the card parameters of both sides' decks from the deck data set for the battle.
	/// </summary>
	public void Load()
	{
		CardMaster master = CardMaster.GetInstance();
		_playerDeckParameters = _currentDeckData.Select(id => master.GetCardParameterFromId(id)).Where(p => p != null).ToList();
		_enemyDeckParameters = _currentEnemyDeckData.Select(id => master.GetCardParameterFromId(id)).Where(p => p != null).ToList();
	}

	#endregion

	#region screen

	/// <summary>Height of the UI root in NGUI units; the width follows the screen's aspect.</summary>
	private const float NGUI_SCREEN_HEIGHT = 720f;

	/// <summary>A screen x in pixels as the UI root's x (centre 0).</summary>
	public float ToNGUIPosX(float screenX)
	{
		float height = UnityEngine.Screen.height;
		return height <= 0f ? 0f : (screenX - UnityEngine.Screen.width * 0.5f) * NGUI_SCREEN_HEIGHT / height;
	}

	/// <summary>A screen y in pixels as the UI root's y (centre 0).</summary>
	public float ToNGUIPosY(float screenY)
	{
		float height = UnityEngine.Screen.height;
		return height <= 0f ? 0f : (screenY - height * 0.5f) * NGUI_SCREEN_HEIGHT / height;
	}

	#endregion
}
