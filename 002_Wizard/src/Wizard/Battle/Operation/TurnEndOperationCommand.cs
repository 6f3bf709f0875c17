/*
 * Command that queues the turn-end effect and counts as finished as soon as Operation has run.
 */
using Wizard.Battle.View.Vfx;
using UnityEngine;

namespace Wizard.Battle.Operation
{
	/// <summary>
	/// ターン終了を行う操作コマンド
	/// </summary>
	public class TurnEndOperationCommand : IOperationCommand
	{
		
		public TurnEndOperationCommand(bool currentTurnIsPlayer)
		{
		}
		
		public bool IsEnd { get { return true; } }
		
		public void Operation(BattleMgrBase battleMgr)
		{
			// Which side ends its turn is read from BattlePlayer.IsSelfTurn when the command
			// executes.
			battleMgr.VfxMgr.RegisterSequentialVfx(
				battleMgr.OperateMgr.TurnEndOperation(battleMgr.BattlePlayer.IsSelfTurn));
		}
		
		public void Update(float dt)
		{
		}
		
		public override string ToString ()
		{
			return "Operation turn_end";
		}
	}
}
