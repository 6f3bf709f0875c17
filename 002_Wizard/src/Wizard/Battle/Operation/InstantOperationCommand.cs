/*
 * Wraps a callback as a command that runs it once in Operation and reports itself finished
 * immediately, so the queue moves on without waiting.
 */
using System;

namespace Wizard.Battle.Operation
{
	/// <summary>
	/// 即座に指定された処理のSystem.Actionを実行する操作コマンド
	/// </summary>
	public class InstantOperationCommand : IOperationCommand
	{
		private Action m_action;
		
		public InstantOperationCommand(Action action)
		{
			m_action = action;
		}
		
		public bool IsEnd { get { return true; } }
		
		public void Operation(BattleMgrBase battleMgr)
		{
			m_action();
		}
		
		public void Update(float dt)
		{
		}
	}
}
