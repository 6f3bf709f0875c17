// Stands in for the game server's votes, which a my page banner opens: the vote of the banner's
// id (Data/mypage.json, "vote") with its candidates, and the player's vote, kept in the user state
// under "user_vote_list" so that a second look shows that the player has voted (and for whom).
using System;
using LitJson;

namespace GameServerHandlers
{
	public static class VoteApi
	{
		/// <summary>The result code of a vote or candidate that is not in the data, or of a second vote.</summary>
		private const int RC_VOTE_ERROR = 3001;

		/// <summary>The vote's texts and candidates, and whether (and for whom) the player has voted.</summary>
		[GameApi("vote/info")]
		public static JsonData Info(GameApiRequest request)
		{
			JsonData vote = FindVote(request.GetInt("vote_id"));
			JsonData voted = UserRewards.Find(GameJson.List(request.State, "user_vote_list"), "vote_id", request.GetInt("vote_id"));
			JsonData info = GameJson.Copy(vote);
			info.Remove("vote_id");
			info.Remove("vote_list");
			JsonData data = GameJson.Object();
			data["is_vote"] = voted != null;
			if (voted != null)
			{
				data["vote_name"] = GameJson.GetString(FindTarget(vote, GameJson.GetInt(voted, "target_id")), "vote_name");
			}
			data["vote_info"] = info;
			data["vote_list"] = GameJson.Copy(vote["vote_list"]);
			return data;
		}

		/// <summary>The player's vote for a candidate, once per vote.</summary>
		[GameApi("vote/execute")]
		public static JsonData Execute(GameApiRequest request)
		{
			int voteId = request.GetInt("vote_id");
			JsonData list = GameJson.List(request.State, "user_vote_list");
			if (FindTarget(FindVote(voteId), request.GetInt("target_id")) == null || UserRewards.Find(list, "vote_id", voteId) != null)
			{
				throw new GameApiException(RC_VOTE_ERROR);
			}
			JsonData voted = GameJson.Object();
			voted["vote_id"] = voteId;
			voted["target_id"] = request.GetInt("target_id");
			list.Add(voted);
			request.Save();
			return GameJson.Object();
		}

		private static JsonData FindVote(int voteId)
		{
			JsonData vote = UserRewards.Find(MyPageApi.Content["vote"], "vote_id", voteId);
			if (vote == null)
			{
				throw new GameApiException(RC_VOTE_ERROR);
			}
			return vote;
		}

		private static JsonData FindTarget(JsonData vote, int targetId)
		{
			return UserRewards.Find(vote["vote_list"], "target_id", targetId);
		}
	}
}
