using System;

namespace Cute
{
	/// <summary>
	/// Dispatches jobs that callers count to completion with their own counters (so they may run
	/// in any order). Here every job runs at once on the dispatching thread: the battle's state the
	/// jobs read is not changed under them, and a job that throws fails its caller at once.
	/// </summary>
	public static class ParallelJob
	{
		public static void Dispatch(Action job)
		{
			job();
		}
	}
}
