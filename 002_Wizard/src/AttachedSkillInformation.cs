/*
 * Keeps three parallel lists: each skill, and the base card id and name of the card that attached
 * it. One index always describes one attachment, and the owner's id and name are read when Add
 * runs.
 */
using System.Collections.Generic;

/// <summary>
/// The skills other cards attached to a card, with the card each came from.
/// </summary>
public class AttachedSkillInformation
{
	public AttachedSkillInformation()
	{
		AttachedSkills = new List<SkillBase>();
		OwnerCardIdList = new List<int>();
		OwnerCardNameList = new List<string>();
	}

	public List<SkillBase> AttachedSkills { get; private set; }
	public List<int> OwnerCardIdList { get; private set; }
	public List<string> OwnerCardNameList { get; private set; }

	public void Add(SkillBase skill, BattleCardBase ownerCard)
	{
		AttachedSkills.Add(skill);
		OwnerCardIdList.Add(ownerCard.BaseParameter.BaseCardId);
		OwnerCardNameList.Add(ownerCard.GetName());
	}

	public void Remove(SkillBase skill)
	{
		// Only the first entry equal to skill is removed, at the same index in all three lists so
		// they stay aligned. A skill that was never added changes nothing.
		int index = AttachedSkills.IndexOf(skill);
		if (index < 0)
		{
			return;
		}
		AttachedSkills.RemoveAt(index);
		OwnerCardIdList.RemoveAt(index);
		OwnerCardNameList.RemoveAt(index);
	}
}
