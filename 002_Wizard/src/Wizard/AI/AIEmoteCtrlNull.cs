namespace Wizard
{
	/// <summary>
	/// An AI that shows no emotes.
	/// </summary>
	public class AIEmoteCtrlNull : IAIEmoteCtrl
	{
		public AIEmoteCmd OnThinking() { return null; }

		public AIEmoteCmd OnIterationStart() { return null; }

		public AIEmoteCmd OnAllyAttack(BattleCardBase attacker, BattleCardBase target) { return null; }

		public AIEmoteCmd OnAllyTurnEnd() { return null; }
	}
}
