/*
 * Holds the command queue until an outside event signals completion: Operation hands the event a
 * callback that sets IsEnd.
 */
using System;
using Cute;

namespace Wizard.Battle.Operation
{
	/// <summary>
	/// 指定されたイベント終了を待つ操作コマンド
	/// </summary>
	public class WaitEndEventOperationCommand : IOperationCommand
	{
		private Action<Action> m_endEvent;
		private bool m_isEnd;
		
		public WaitEndEventOperationCommand(Action<Action> endEvent)
		{
			m_endEvent = endEvent;
		}
		
		public bool IsEnd { get { return m_isEnd; } }
		
		public void Operation(BattleMgrBase battleMgr)
		{
			// If the event never invokes the callback, IsEnd stays false and the command never
			// finishes.
			m_endEvent.Call(() => { m_isEnd = true; });
		}
		
		public void Update(float dt)
		{
		}
	}
}
