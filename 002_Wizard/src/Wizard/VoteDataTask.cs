/*
 * Requests one vote's data by id. When the status is 1, it replaces Data.VoteInfo with a new
 * VoteData filled from the response: the vote flag, an optional name, the display and share texts,
 * and a map from target id to target name.
 */
using System;
using System.Collections.Generic;

using LitJson;

using Cute;

namespace Wizard
{
	/// <summary>
	/// 投票データ取得API
	/// </summary>
	public class VoteDataTask : BaseTask
	{
		public class VoteDataTaskParam : BaseParam {
			public int vote_id;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public VoteDataTask()
		{
			type = ApiType.Type.VoteData;
		}

		/// <summary>
		/// パラメータの設定
		/// </summary>
		public void SetParameter(int vote_id)
		{
			VoteDataTaskParam param = new VoteDataTaskParam();
			param.vote_id = vote_id;
			Params = param;
		}

		/// <summary>
		/// Json解析
		/// </summary>
		/// <returns></returns>
		protected override int Parse()
		{
			int status = base.Parse();
			if (status != 1)
			{
				return status;
			}

			// レスポンスデータの取得
			Data.VoteInfo = new VoteData();
			Data.VoteInfo.is_vote = ResponseData["data"]["is_vote"].ToBoolean();
			
			// vote_name is optional; when it is absent, the field keeps the value a new VoteData
			// starts with.
			if(ResponseData["data"].Keys.Contains("vote_name")) {
				Data.VoteInfo.vote_name = ResponseData["data"]["vote_name"].ToString();
			}
			
			JsonData voteinfo = ResponseData["data"]["vote_info"];
			Data.VoteInfo.title_text = voteinfo["title_text"].ToString();
			// The literal two characters /n are turned into a newline, so "Line1/nLine2" becomes
			// two lines.
			Data.VoteInfo.before_content_text = voteinfo["before_content_text"].ToString().Replace("/n", "\n");
			Data.VoteInfo.after_content_text = voteinfo["after_content_text"].ToString().Replace("/n", "\n");
			Data.VoteInfo.tweet_text = voteinfo["tweet_text"].ToString();
			Data.VoteInfo.tweet_tag = voteinfo["tweet_tag"].ToString();
			Data.VoteInfo.tweet_url = voteinfo["tweet_url"].ToString();
			Data.VoteInfo.tweet_image = voteinfo["tweet_image"].ToString();
			
			JsonData voteTargets = ResponseData["data"]["vote_list"];

			Data.VoteInfo.vote_target_list = new Dictionary<int, string>();
			for (int i = 0; i < voteTargets.Count; i++)
			{
				// Dictionary.Add throws if two entries share a target_id, so the ids in vote_list
				// must be unique.
				Data.VoteInfo.vote_target_list.Add(voteTargets[i]["target_id"].ToInt(), voteTargets[i]["vote_name"].ToString());
			}

			return status;
		}
	}
}
