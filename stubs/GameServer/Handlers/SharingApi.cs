// Stands in for the game server's check before a deck's picture is made for sharing: the
// picture service is never under maintenance here.
using LitJson;

namespace GameServerHandlers
{
	public static class SharingApi
	{
		/// <summary>Whether the deck picture can be made now (always: no maintenance).</summary>
		[GameApi("deck/image")]
		public static JsonData DeckImageMaintenance(GameApiRequest request)
		{
			return GameJson.Object();
		}
	}
}
