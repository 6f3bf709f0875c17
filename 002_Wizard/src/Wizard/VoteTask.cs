/*
 * Sends a vote for one target within a vote. With no Parse override, the response is handled by
 * BaseTask alone.
 */
using System;

using LitJson;

using Cute;

namespace Wizard
{
	/// <summary>
	/// 投票をするAPI
	/// </summary>
	public class VoteTask : BaseTask
	{
		public class VoteTaskParam : BaseParam {
			public int vote_id;
			public int target_id;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public VoteTask()
		{
			type = ApiType.Type.Vote;
		}

		/// <summary>
		/// パラメータの設定
		/// </summary>
		public void SetParameter(int voteId, int targetId)
		{
			VoteTaskParam param = new VoteTaskParam();
			param.vote_id = voteId;
			param.target_id = targetId;
			Params = param;
		}
	}
}
