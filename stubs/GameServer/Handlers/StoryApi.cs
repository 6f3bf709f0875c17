// Stands in for the game server's story info: the chapters of the story (story_master_list) and
// how far the player got in each (user_story_list), as the area select screen shows them.
using LitJson;

namespace GameServerHandlers
{
	public static class StoryApi
	{
		[GameApi("story/info")]
		public static JsonData Info(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["story_master_list"] = GameJson.Copy(GameJson.List(request.State, "story_master_list"));
			data["user_story_list"] = GameJson.Copy(GameJson.List(request.State, "user_story_list"));
			return data;
		}
	}
}
