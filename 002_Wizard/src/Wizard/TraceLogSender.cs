/*
 * A title step that sends the trace log and counts as finished when the send callback runs; it
 * never cancels.
 */
using Cute;


namespace Wizard
{
	namespace Title
	{
		public class TraceLogSender : ITitleProc
		{
			public bool IsFinished { get; private set; }

			public bool IsCanceled { get { return false; } }

			public void Start()
			{
				LocalLog.SendTraceLog( () => { IsFinished = true; } );
			}
		}
	}
}
