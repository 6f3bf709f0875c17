using System.Collections.Generic;
using Wizard.Battle.Resource;

/// <summary>
/// What a skill knows of its surroundings: its card, both sides and the battle's resources.
/// </summary>
public class SkillParameter
{
	public BattleCardBase ownerCard;
	public BattlePlayerBase selfBattlePlayer;
	public BattlePlayerBase opponentBattlePlayer;
	public IBattleResourceMgr resourceMgr;

	/// <summary>
	/// The tokens the owner card names (its summon token ids).
	/// </summary>
	public List<int> TokenIds = new List<int>();

	public SkillParameter(BattleCardBase ownerCard, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr)
	{
		this.ownerCard = ownerCard;
		this.selfBattlePlayer = selfBattlePlayer;
		this.opponentBattlePlayer = opponentBattlePlayer;
		this.resourceMgr = resourceMgr;
		if (ownerCard != null && ownerCard.BaseParameter != null && ownerCard.BaseParameter.SummonTokenId != null)
		{
			TokenIds.AddRange(ownerCard.BaseParameter.SummonTokenId);
		}
	}
}
