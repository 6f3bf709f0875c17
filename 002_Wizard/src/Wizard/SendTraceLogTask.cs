/*
 * Uploads a trace log string to one of two log endpoints chosen by the log type; the reply is
 * checked only for its result code.
 */
using System;

namespace Wizard
{
	public class SendTraceLogTask : BaseTask
	{
		public class SendTraceLogParam : BaseParam
		{
			public string log;
		}

		public SendTraceLogTask (LocalLog.TRACELOG_TYPE logType)
		{
			// Any other log type leaves type as it was before the constructor body ran.
			switch (logType) {
			case LocalLog.TRACELOG_TYPE.TRACE_LOG:
				this.type = ApiType.Type.SendTraceLog;
				break;
			case LocalLog.TRACELOG_TYPE.TRACE_LAST_LOG:
				this.type = ApiType.Type.SendLastTraceLog;
				break;
			}
		}

		public void SetParameter (string log)
		{
			var param = new SendTraceLogParam ();
			param.log = log;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			return result;
		}
	}
}
