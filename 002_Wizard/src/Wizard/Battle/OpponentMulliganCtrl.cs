using System.Collections.Generic;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle
{
	/// <summary>
	/// The opponent's mulligan: its cards stay face down, with an optional mark on exchanged
	/// places.
	/// </summary>
	public class OpponentMulliganCtrl : MulliganCtrlBase
	{
		protected readonly bool _isUseExchangeMark;

		public OpponentMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, bool isUseExchangeMark)
			: base(player, mulliganInfo, false)
		{
			_isUseExchangeMark = isUseExchangeMark;
			_isHideCard = true;
		}

		protected override VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
		{
			return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, false, _isHideCard);
		}
	}
}
