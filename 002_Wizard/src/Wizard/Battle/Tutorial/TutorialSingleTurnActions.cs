using System.Collections.Generic;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The steps of one turn of a tutorial battle, in order.
	/// </summary>
	public class TutorialSingleTurnActions
	{
		private readonly Queue<TutorialAction> _actions;

		public TutorialSingleTurnActions(IEnumerable<TutorialAction> actions)
		{
			_actions = new Queue<TutorialAction>(actions);
		}

		/// <summary>
		/// The next step, or null when the turn has none left.
		/// </summary>
		public TutorialAction GetNextAction()
		{
			return _actions.Count > 0 ? _actions.Dequeue() : null;
		}
	}
}
