namespace DeckBuilder
{
	/// <summary>
	/// デッキコード生成リクエストのハンドリングクラス
	/// </summary>
	public class GenerateDeckCode
	{
		/// <summary>
		/// Stays null until a response sets it.
		/// </summary>
		public string deck_code = null;
	}
}
