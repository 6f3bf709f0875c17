/*
 * Opponent mulligan controller for spectating. It shows the opponent's cards face up, sorts the
 * first draws into the keep zone after a pause and uses its own flags for the swap animation.
 */
using Wizard.Battle.Skill;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Mulligan;
namespace Wizard.Battle
{
	/// <summary>
	/// 相手をマリガンを初期化及び制御するクラスです┏○)*
	/// </summary>
	public class WatchOpponentMulliganCtrl : OpponentMulliganCtrl
	{
		// コンストラクタ〜！！
		public WatchOpponentMulliganCtrl (BattlePlayerBase player,  MulliganInfoControl mulliganInfo, bool isUseExchangeMark)
			: base (player, mulliganInfo, isUseExchangeMark)
		{
			// Set after the base constructor so the opponent's cards are not hidden in watch mode.
			_isHideCard = false;
		}
		/// <summary>
		/// 開始時に演出でかくす
		/// </summary>
		public override View.Vfx.VfxBase StartMulliganVfx (SkillProcessor skillProcessor)
		{
			SequentialVfxPlayer seq = SequentialVfxPlayer.Create ();
			seq.Register (base.StartMulliganVfx (skillProcessor));
			// A 0.8-second pause separates the base start effect from sorting the first draws.
			seq.Register (WaitVfx.Create (0.8f));
			seq.Register (_mulliganView.SortFirstDrawsToKeepZone (_firstDrawList));
			// 見やすいように、ちゃんと表で表示する
			for (int i = 0; i < _firstDrawList.Count; i++) {
				_firstDrawList [i].BattleCardView.CardTemplate.CardNormalTemp.gameObject.SetActive (true);
			}
			return seq;
		}

		/// <summary>
		/// 交換処理の部分
		/// </summary>
		protected override View.Vfx.VfxBase _MulliganSwap (
			System.Collections.Generic.IDictionary<int, BattleCardBase> newList, System.Collections.Generic.IList<BattleCardBase> oldList)
		{
			// Uses the same swap routine as the player controller, differing only in the first
			// flag, false here.
			return _CardSwapAndMoveToStaticPositionVfx (newList, oldList, false, false);
		}
	}
}
