/*
 * Asks the server to release the tournament deck lock. It sets no parameters, and Parse returns
 * the base result code without reading data.
 */
using System;
using LitJson;

namespace Wizard {
	/// <summary>
	/// デッキロック解除
	/// </summary>
	public class TournamentDeckLockReleaseTask : BaseTask
	{
		public TournamentDeckLockReleaseTask()
		{
			this.type = ApiType.Type.TournamentDeckLockRelease;
		}


		protected override int Parse() {
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}

			return result;
		}
		public class TournamentDeckLockReleaseParam : BaseParam
		{
		}
	}
}
