// Stands in for the game server's story info: the chapters of the story (story_master_list) and
// how far the player got in each (user_story_list), as the area select screen shows them. The
// first chapter of each story is open from the start: the server records it the first time the
// player asks for the story info. A chapter finished opens the next one.
using System.Collections.Generic;
using LitJson;

namespace GameServerHandlers
{
	public static class StoryApi
	{
		/// <summary>The result code of a start of a chapter that is not open.</summary>
		private const int RC_CHAPTER_NOT_OPEN = 300;

		[GameApi("story/info")]
		public static JsonData Info(GameApiRequest request)
		{
			JsonData masters = GameJson.List(request.State, "story_master_list");
			JsonData users = GameJson.List(request.State, "user_story_list");
			HashSet<int> started = new HashSet<int>();
			foreach (JsonData user in users)
			{
				started.Add(GameJson.GetInt(user, "story_id"));
			}
			foreach (JsonData master in masters)
			{
				int storyId = GameJson.GetInt(master, "story_id");
				if (!started.Contains(storyId))
				{
					started.Add(storyId);
					users.Add(NewUserStory(storyId, GameJson.GetInt(master, "chapter_id")));
					request.Save();
				}
			}
			JsonData data = GameJson.Object();
			data["story_master_list"] = GameJson.Copy(masters);
			data["user_story_list"] = GameJson.Copy(users);
			return data;
		}

		/// <summary>The player starts a chapter (its scenario, then its battle): one more play of it.</summary>
		[GameApi("story/start")]
		public static JsonData Start(GameApiRequest request)
		{
			int storyId = request.GetInt("story_id");
			int chapterId = request.GetInt("chapter_id");
			foreach (JsonData user in GameJson.List(request.State, "user_story_list"))
			{
				if (GameJson.GetInt(user, "story_id") == storyId && GameJson.GetInt(user, "chapter_id") == chapterId)
				{
					user["play_count"] = GameJson.GetInt(user, "play_count") + 1;
					request.Save();
					return GameJson.Object();
				}
			}
			// A chapter the player has not opened.
			throw new GameApiException(RC_CHAPTER_NOT_OPEN);
		}

		/// <summary>
		/// A chapter played to its end: finished (is_finish 1, its battle won) it is cleared, its
		/// first clear gives its reward and the next chapter opens; a battle lost or retired
		/// (is_finish 0) clears nothing. The story's class gets its experience either way, and a win
		/// counts towards the missions of battles won.
		/// </summary>
		[GameApi("story/finish")]
		public static JsonData Finish(GameApiRequest request)
		{
			JsonData state = request.State;
			int storyId = request.GetInt("story_id");
			int chapterId = request.GetInt("chapter_id");
			bool isFinish = request.GetInt("is_finish") == 1;
			JsonData users = GameJson.List(state, "user_story_list");
			JsonData user = Find(users, storyId, chapterId);
			if (user == null)
			{
				throw new GameApiException(RC_CHAPTER_NOT_OPEN);
			}
			if (isFinish)
			{
				JsonData master = Find(GameJson.List(state, "story_master_list"), storyId, chapterId);
				if (GameJson.GetInt(user, "is_finish") == 0 && master != null)
				{
					foreach (JsonData reward in GameJson.List(master, "story_reward"))
					{
						UserRewards.Give(state, GameJson.GetInt(reward, "reward_type"), GameJson.GetInt(reward, "reward_detail_id"),
							GameJson.GetInt(reward, "reward_number"), GameJson.GetInt(reward, "item_type"), "Story reward");
					}
				}
				user["is_finish"] = 1;
				user["win"] = GameJson.GetInt(user, "win") + 1;
				int next = GameJson.GetInt(master, "next_chapter_id");
				if (next != 0 && Find(users, storyId, next) == null)
				{
					users.Add(NewUserStory(storyId, next));
				}
			}
			else
			{
				user["lose"] = GameJson.GetInt(user, "lose") + 1;
			}
			JsonData data = GameJson.Object();
			NetworkBattleApi.AddClassExperience(state, storyId,
				isFinish ? NetworkBattleApi.WIN_CLASS_EXPERIENCE : NetworkBattleApi.LOSE_CLASS_EXPERIENCE, data);
			data["user_story_list"] = GameJson.Copy(users);
			data["achieved_info"] = MissionApi.Count(state, MissionApi.BATTLE_WIN, isFinish ? 1 : 0, storyId);
			request.Save();
			return data;
		}

		/// <summary>The entry of a story's chapter in a list, or null.</summary>
		private static JsonData Find(JsonData list, int storyId, int chapterId)
		{
			foreach (JsonData entry in list)
			{
				if (GameJson.GetInt(entry, "story_id") == storyId && GameJson.GetInt(entry, "chapter_id") == chapterId)
				{
					return entry;
				}
			}
			return null;
		}

		/// <summary>A chapter the player may play and has not finished yet.</summary>
		internal static JsonData NewUserStory(int storyId, int chapterId)
		{
			JsonData user = GameJson.Object();
			user["story_id"] = storyId;
			user["chapter_id"] = chapterId;
			user["is_finish"] = 0;
			user["play_count"] = 0;
			user["win"] = 0;
			user["lose"] = 0;
			return user;
		}
	}
}
