using Wizard.Battle.Resource;

namespace Wizard.Battle.Card
{
	/// <summary>
	/// The skill creator of the AI's simulated cards: the same skills as the battle's, owned by
	/// the simulated card and its virtual sides.
	/// </summary>
	public class SimulateSkillCreator : SkillCreator
	{
		public SimulateSkillCreator(BattleCardBase ownerCard, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr)
			: base(ownerCard, selfBattlePlayer, opponentBattlePlayer, resourceMgr)
		{
		}
	}
}
