namespace Wizard
{
	/// <summary>
	/// Build Deckカードマスタクラス: one card of a build deck product. Column order is product id,
	/// card id, number of copies.
	/// </summary>
	public class BuildDeckCard
	{
		public int _id;
		public int _cardId;
		public int _number;

		private int index;

		public BuildDeckCard(string[] columns)
		{
			_id = int.Parse(columns[index++]);
			_cardId = int.Parse(columns[index++]);
			_number = int.Parse(columns[index++]);
		}
	}
}
