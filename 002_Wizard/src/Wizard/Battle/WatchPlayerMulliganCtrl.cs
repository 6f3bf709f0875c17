/*
 * Player mulligan controller for spectating, which needs the concrete player view and changes only
 * how the exchange is animated.
 */
using Wizard.Battle.Mulligan;
namespace Wizard.Battle
{
	/// <summary>
	/// プレイヤーをマリガンを初期化及び制御するクラスです
	/// </summary>
	public class WatchPlayerMulliganCtrl : PlayerMulliganCtrl
	{

		/// <summary>
		/// コンストラクタです〜
		/// 専用Viewクラスが必要です
		/// </summary>
		public WatchPlayerMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo,
			View.BattlePlayerView view) : base(player, mulliganInfo, view)
		{

		}

		/// <summary>
		/// 交換処理の部分
		/// </summary>
		/// <param name="newList"></param>
		/// <param name="oldList"></param>
		/// <returns></returns>
		protected override View.Vfx.VfxBase _MulliganSwap(
			System.Collections.Generic.IDictionary<int, BattleCardBase> newList, System.Collections.Generic.IList<BattleCardBase> oldList)
		{
			// Passes true then false to the shared swap routine, where the opponent controller
			// passes false for both.
			return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, true, false);
		}
	}
}
