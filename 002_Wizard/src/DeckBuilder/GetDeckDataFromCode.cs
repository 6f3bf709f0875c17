/*
 * Holds the clan ID and card ID array returned for a deck code.
 */
namespace DeckBuilder
{
	/// <summary>
	/// デッキコードからのデッキ取得リクエストのハンドリングクラス
	/// </summary>
	public class GetDeckDataFromCode
	{
		public int clan_id;
		public int[] card_ids;
	}
}
