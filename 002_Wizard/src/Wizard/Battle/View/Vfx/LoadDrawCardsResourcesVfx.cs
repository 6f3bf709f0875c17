using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Loads what the drawn cards need, all at once; ends when every card has loaded.
	/// </summary>
	public class LoadDrawCardsResourcesVfx : ParallelVfxPlayer
	{
		public LoadDrawCardsResourcesVfx(IEnumerable<BattleCardBase> drawCards)
		{
			foreach (var card in drawCards)
			{
				Register(card.LoadResource());
			}
		}
	}
}
