/// <summary>
/// Per-card state the data manager keeps for every card of the master (type, clan, NEW flag),
/// and the card classification enums shared by the battle, the card list and the skills.
/// </summary>
public class CardBasePrm
{
	/// <summary>
	/// Card clan. The value is the class id of the master (0 is neutral, 1..7 the classes).
	/// </summary>
	public enum ClanType
	{
		ALL = 0,
		CLAN_TYPE_NONE = ALL,
		MIN = 1,
		ROYAL = 2,
		WITCH = 3,
		DRAGON = 4,
		NECRO = 5,
		VAMPIRE = 6,
		BISHOP = 7,
		MAX = 8,
		/// <summary>No clan given (an unset or unknown option).</summary>
		NONE = 99,
		/// <summary>Filter value for "cards of no class", i.e. neutral cards only.</summary>
		CLAN_NOTHING = 100,
	}

	/// <summary>
	/// Follower tribe. MAX means no tribe.
	/// </summary>
	public enum TribeType
	{
		ALL = 0,
		BAT = 1,
		FAIRY = 2,
		GOLEM = 3,
		LEGION = 4,
		LORD = 5,
		ORCA = 6,
		SKELETON = 7,
		WHITE_RITUAL = 8,
		ZOMBIE = 9,
		MAX = 10,
	}

	/// <summary>
	/// Card type as the card master's char_type column gives it.
	/// </summary>
	public enum CharaType
	{
		CLASS = 0,
		NORMAL = 1,
		FIELD = 2,
		CHANT_FIELD = 3,
		SPELL = 4,
		EVOLUTION = 5,
		MAX = 6,
	}

	protected int m_CardId;
	protected CharaType m_CharType = CharaType.MAX;
	protected ClanType m_Clan = ClanType.ALL;
	protected bool m_IsNew;

	public CardBasePrm()
	{
	}

	/// <summary>
	/// Sets the card's id, type and clan (from its master parameter).
	/// </summary>
	public void SetParameter(int cardId, CharaType charType, ClanType clan)
	{
		m_CardId = cardId;
		m_CharType = charType;
		m_Clan = clan;
	}

	public void SetIsNew(bool isNew)
	{
		m_IsNew = isNew;
	}

	/// <summary>Followers, in hand or evolved.</summary>
	public static bool IsFollowerCard(CharaType type)
	{
		return type == CharaType.NORMAL || type == CharaType.EVOLUTION;
	}

	public static bool IsSpellCard(CharaType type)
	{
		return type == CharaType.SPELL;
	}

	/// <summary>Amulets, with or without a countdown.</summary>
	public static bool IsAmuletCard(CharaType type)
	{
		return type == CharaType.FIELD || type == CharaType.CHANT_FIELD;
	}
}
