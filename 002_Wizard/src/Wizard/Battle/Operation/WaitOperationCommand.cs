/*
 * Command that pauses the queue for a given number of seconds, counted down by frame time.
 */
namespace Wizard.Battle.Operation
{
	/// <summary>
	/// 指定された時間停止する操作コマンド
	/// </summary>
	public class WaitOperationCommand : IOperationCommand
	{
		private float m_time;
		
		public WaitOperationCommand(float time)
		{
			m_time = time;
		}
		
		public bool IsEnd { get; private set; }
		
		public void Operation(BattleMgrBase battleMgr)
		{
		}
		
		public void Update(float dt)
		{
			// With 0.5 and dt 0.2 the remaining time goes 0.3, 0.1, -0.1, so IsEnd is set on the
			// third Update; even a zero time needs one Update.
			m_time -= dt;
			if (m_time <= 0f) {
				IsEnd = true;
			}
		}
	}
}
