namespace Wizard
{
	/// <summary>
	/// One step of a planned lethal turn: attack, evolve or play, by card indexes so it can be
	/// found again on the live board.
	/// </summary>
	public class AIPlayOutAction
	{
		public AIPlayOutAction(PlayOutCommand command, BattleCardBase useCard, BattleCardBase target, bool isTargetAlly)
		{
			Command = command;
			UseCardIndex = useCard == null ? -1 : useCard.Index;
			TargetCardIndex = target == null ? -1 : target.Index;
			IsTargetAlly = isTargetAlly;
		}

		public PlayOutCommand Command { get; private set; }

		/// <summary>The acting card's index; negative: any follower that can.</summary>
		public int UseCardIndex { get; private set; }

		public int TargetCardIndex { get; private set; }

		public bool IsTargetAlly { get; private set; }
	}
}
