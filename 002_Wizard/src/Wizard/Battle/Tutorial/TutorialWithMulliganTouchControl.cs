/*
 * Touch control for the mulligan tutorial. Attacking, playing cards and evolving are all decided
 * by one injected delegate, which is called on every check. Emotes go to
 * NullEmotionTouchProcessor.
 */
using System;
using Wizard.Battle.Touch;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// マリガン チュートリアルの際に利用するタッチコントロール
	/// </summary>
	public class TutorialWithMulliganTouchControl : OldTouchControl
	{
		// 行動が実行可能かを評価するためのメソッド
		private Func<bool> _CanPlayerAct;

		public TutorialWithMulliganTouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround, Func<bool> CanPlayerAct)
			: base(battleMgr, battleCamera, backGround)
		{
			// The delegate is stored as given and invoked on every feasibility check, so its
			// answer can change from one check to the next.
			_CanPlayerAct = CanPlayerAct;
		}

		protected override Wizard.Battle.Touch.EmotionTouchProcessor CreateEmotionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, Wizard.Battle.View.Vfx.VfxMgr emotionVfxMgr)
		{
			return new NullEmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr);
		}

		protected override bool IsFeasibleAttack()
		{
			// The base feasibility rules are not consulted; the delegate alone decides.
			return _CanPlayerAct();
		}

		protected override bool IsFeasiblePlayCard()
		{
			return _CanPlayerAct();
		}

		protected override bool IsFeasibleEvol()
		{
			return _CanPlayerAct();
		}
	}
}
