using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Chooses the AI's emote from its emote set by the state of the board: advantage or
	/// disadvantage at the start of a decision, a long thought on a close board late in the game,
	/// an attack on the leader and the end of the turn.
	/// </summary>
	public class AIEmoteCtrl : IAIEmoteCtrl
	{
		private const float ADVANTAGE_BORDER = 8f;
		private readonly EnemyAI _ai;

		public AIEmoteCtrl(EnemyAI ai)
		{
			_ai = ai;
		}

		private AIEmoteCmd Pick(int categoryKey)
		{
			if (_ai.IsThisTurnEmotePlayed || _ai.EmoteQuery.GetCategoryInterval(categoryKey) > 0)
			{
				return null;
			}
			List<AIEmoteCmd> commands = _ai.EmoteQuery.GetCommands(categoryKey);
			if (commands.Count == 0)
			{
				return null;
			}
			return commands[_ai.AIStableRandom() % commands.Count];
		}

		public AIEmoteCmd OnThinking()
		{
			if (_ai.EmoteMng.ThinkingCount > 0 || _ai.ALLY == null || _ai.ALLY.PpTotal < 7 || System.Math.Abs(_ai.FieldAdvantage) >= ADVANTAGE_BORDER)
			{
				return null;
			}
			return Pick(AIEmoteCmd.CATEGORY_THINKING);
		}

		public AIEmoteCmd OnIterationStart()
		{
			if (_ai.FieldAdvantage >= ADVANTAGE_BORDER)
			{
				return Pick(AIEmoteCmd.CATEGORY_ADVANTAGE);
			}
			if (_ai.FieldAdvantage <= -ADVANTAGE_BORDER)
			{
				return Pick(AIEmoteCmd.CATEGORY_DISADVANTAGE);
			}
			return null;
		}

		public AIEmoteCmd OnAllyAttack(BattleCardBase attacker, BattleCardBase target)
		{
			if (target == null || !target.IsClass)
			{
				return null;
			}
			return Pick(AIEmoteCmd.CATEGORY_ATTACK_LEADER);
		}

		public AIEmoteCmd OnAllyTurnEnd()
		{
			return Pick(AIEmoteCmd.CATEGORY_TURN_END);
		}
	}
}
