/*
 * Attack target selection used while watching a battle. It passes false to the base constructor
 * and overrides event setup with an empty body, so this class wires no touch processor events.
 */
using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class WatchAttackTargetSelectTouchProcessor : AttackTargetSelectTouchProcessor
	{
		public WatchAttackTargetSelectTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr, VfxMgr predictionVfxMgr,
			Func<BattleCardBase, BattleCardBase, VfxBase> onFocusAttackTarget, Func<VfxBase> onUnfocusAttackTarget) : base(battleMgr, touchCard, inputMgr, predictionVfxMgr, onFocusAttackTarget, onUnfocusAttackTarget, false)
		{
		}
		protected override void SetupTouchProcessorEvents()
		{
			// 見ているだけなのでなにもしない
		}
	}
}
