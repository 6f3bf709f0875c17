using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// What plays the enemy's side: it is set up with the side's class, logic level and AI data,
	/// exchanges its opening hand, plays its turns (ending them itself), picks the targets its
	/// side's view asks for, and values cards for the skills that weigh them.
	/// </summary>
	public interface IEnemyAI
	{
		void Mulligan(IList<BattleCardBase> dstList, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer);

		/// <summary>
		/// Plays the side's turn over frames. The flag is the AI's own wait between actions.
		/// </summary>
		void ExecuteEnemyAI(bool isRecovery);

		void StopEnemyAI();

		void SelectSkillTarget(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol);
	}
}
