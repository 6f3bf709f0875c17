using UnityEngine;

/// <summary>
/// The user's progress with one class (level, experience, rank match record, chosen leader), and
/// the class character enums (emotions, faces, motions).
/// </summary>
public class ClassCharaPrm
{
	/// <summary>
	/// A leader's spoken reactions; the value is the emotion_id of the character's emotion master.
	/// </summary>
	public enum EmotionType
	{
		NONE = 0,
		/// <summary>The leader's resting face (no voice).</summary>
		Normal = NONE,
		BATTLESTART_SAME = 1,
		BATTLESTART_DIFF = 2,
		SELECT = 3,
		LEADER_SELECT = 4,
		PROVOCATION = 5,
		DAMAGE_S_1 = 6,
		DAMAGE_S_2 = 7,
		DAMAGE_S_3 = 8,
		DAMAGE_L_1 = 9,
		DAMAGE_L_2 = 10,
		DESTROY = 11,
		RETIRE = 12,
		WIN = 13,
		LOSE = 14,
		STORY_LOSE = 15,
	}

	/// <summary>Skin names of the leader figure's face.</summary>
	public enum FaceType
	{
		skin_01,
		skin_02,
	}

	/// <summary>Trigger names of the leader figure's animator.</summary>
	public enum MotionType
	{
		idle,
		damage,
	}

	private readonly int _classId;
	private int _level;
	private int _exp;
	private int _win;
	private int _battleCount;
	private int _currentCharaId;
	private int _leaderSkinId;

	public ClassCharaPrm(int classId)
	{
		_classId = classId;
	}

	public int GetClassCharaLv()
	{
		return _level;
	}

	public void SetClassCharaLv(int level)
	{
		_level = level;
	}

	/// <summary>Experience gathered in total (not within the level).</summary>
	public int GetClassCharaExp()
	{
		return _exp;
	}

	public void SetClassCharaExp(int exp)
	{
		_exp = exp;
	}

	/// <summary>Rank match wins with this class.</summary>
	public int GetClassCharaWin()
	{
		return _win;
	}

	public void SetClassCharaWin(int win)
	{
		_win = win;
	}

	public void AddClassCharaWin()
	{
		_win++;
	}

	public void SetClassCharaBattleCount(int count)
	{
		_battleCount = count;
	}

	public void AddClassCharaBattleCount()
	{
		_battleCount++;
	}

	/// <summary>The leader (chara_id) the user set for the class; 0 for the class's own.</summary>
	public int GetCurrentCharaId()
	{
		return _currentCharaId;
	}

	public void SetCurrentCharaId(int charaId)
	{
		_currentCharaId = charaId;
	}

	/// <summary>The leader skin the server has for the class (read before the masters load).</summary>
	public int GetLeaderSkinId()
	{
		return _leaderSkinId;
	}

	public void SetLeaderSkinId(int skinId)
	{
		_leaderSkinId = skinId;
	}

	/// <summary>
	/// Colours a class name label in its class's colour, with a dark outline.
	/// </summary>
	public static void SetClassLabelSetting(UILabel label, CardBasePrm.ClanType clan)
	{
		if (label == null)
		{
			return;
		}
		label.color = GetClassColor(clan);
		label.effectColor = Color.black;
	}

	/// <summary>
	/// The colour of a class (neutral is white).
	/// </summary>
	private static Color GetClassColor(CardBasePrm.ClanType clan)
	{
		switch (clan)
		{
			case CardBasePrm.ClanType.MIN:		return new Color(0.55f, 0.85f, 0.35f);
			case CardBasePrm.ClanType.ROYAL:	return new Color(1f, 0.85f, 0.4f);
			case CardBasePrm.ClanType.WITCH:	return new Color(0.55f, 0.55f, 1f);
			case CardBasePrm.ClanType.DRAGON:	return new Color(1f, 0.6f, 0.25f);
			case CardBasePrm.ClanType.NECRO:	return new Color(0.75f, 0.5f, 0.95f);
			case CardBasePrm.ClanType.VAMPIRE:	return new Color(0.95f, 0.3f, 0.35f);
			case CardBasePrm.ClanType.BISHOP:	return new Color(0.95f, 0.95f, 0.75f);
			default:							return Color.white;
		}
	}

	/// <summary>
	/// Sprite of a clan's icon in the common atlas ("class_icon_00" neutral .. "class_icon_07").
	/// </summary>
	public static string GetIconSpriteName(CardBasePrm.ClanType clan)
	{
		return "class_icon_" + ((int)clan).ToString("00");
	}
}
