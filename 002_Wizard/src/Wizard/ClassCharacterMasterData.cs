using System.Collections.Generic;

/// <summary>
/// One playable leader (class character and skin) of the class character master
/// (chara/class_chara_master). Columns: chara_id, class_id, skin_id, clan, class_color,
/// name text key, is_usable, is_default, battle_skill_reverse, path, encamp_color.
/// </summary>
public class ClassCharacterMasterData
{
	public readonly int chara_id;
	public readonly int class_id;
	public readonly int skin_id;
	public readonly CardBasePrm.ClanType clan;
	/// <summary>The clan whose colour the character's name is shown in.</summary>
	public readonly CardBasePrm.ClanType class_color;
	public readonly string chara_name;
	/// <summary>False while the character is withheld (not selectable).</summary>
	public readonly bool is_usable;
	/// <summary>The class's own leader, owned by every user.</summary>
	public readonly bool is_default;
	/// <summary>0 when the figure is drawn mirrored on the enemy's side.</summary>
	public readonly int battle_skill_reverse;
	/// <summary>The leader's battle figure (ClassCharaMesh asset).</summary>
	public readonly string path;
	/// <summary>The colour of the leader's side of the field (ClassCharaEncampment asset number).</summary>
	public readonly int encamp_color;

	public bool IsAcquired { get; private set; }
	public bool IsNew { get; private set; }

	public ClassCharacterMasterData(string[] rec)
	{
		int index = 0;
		chara_id = int.Parse(rec[index++]);
		class_id = int.Parse(rec[index++]);
		skin_id = int.Parse(rec[index++]);
		clan = (CardBasePrm.ClanType)int.Parse(rec[index++]);
		class_color = (CardBasePrm.ClanType)int.Parse(rec[index++]);
		chara_name = GetName(rec[index++]);
		is_usable = int.Parse(rec[index++]) != 0;
		is_default = int.Parse(rec[index++]) != 0;
		battle_skill_reverse = int.Parse(rec[index++]);
		path = rec[index++];
		encamp_color = int.Parse(rec[index++]);

		IsAcquired = is_default;
		IsNew = false;
	}

	/// <summary>
	/// The name from the class character text master; the key itself when it has no text.
	/// </summary>
	private static string GetName(string key)
	{
		string name;
		IDictionary<string, string> dic = Wizard.Data.Master != null ? Wizard.Data.Master.ClassCharaTextDic : null;
		if (dic != null && dic.TryGetValue(key, out name))
		{
			return name;
		}
		return key;
	}

	/// <summary>
	/// Marks the leader owned; a first acquisition is NEW.
	/// </summary>
	public void Acquired()
	{
		if (!IsAcquired)
		{
			IsAcquired = true;
			IsNew = true;
		}
	}

	public void UnsetNew()
	{
		IsNew = false;
	}
}
