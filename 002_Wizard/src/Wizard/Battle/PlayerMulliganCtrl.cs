/*
 * Player side of the mulligan: it passes the player and mulligan screen to the base class, marked
 * as the player, keeps the player's view, and swaps cards using the base class's move to fixed
 * positions.
 */
using System.Collections.Generic;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle
{
	/// <summary>
	/// The player's mulligan.
	/// </summary>
	public class PlayerMulliganCtrl : MulliganCtrlBase
	{
		protected readonly View.BattlePlayerView _view;

		public PlayerMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, View.BattlePlayerView view)
			: base(player, mulliganInfo, true)
		{
			_view = view;
			_isHideCard = false;
		}

		protected override VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
		{
			return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, true, false);
		}
	}
}
