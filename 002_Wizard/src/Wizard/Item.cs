namespace Wizard
{
	/// <summary>
	/// A kind of item the player can receive or hold, from the item master (item/item_master): one
	/// row per item detail, columns detail_id, name, thumbnail and optionally unit_format. Id names the reward types of presents,
	/// rewards and purchases; TicketType the kinds of tickets.
	/// </summary>
	public class Item
	{
		public enum Id
		{
			None = 0,
			CrystalFree = 1,
			Rupy = 2,
			RedEther = 3,
			Ticket = 4,
			Card = 5,
			Sleeve = 6,
			Emblem = 7,
			Degree = 8,
			Skin = 9
		}

		public enum TicketType
		{
			None = 0,
			TwoPickTicket = 1,
			CardPackTicket = 2,
			Orb = 3
		}

		public int detail_id;

		public string name;

		public string thumbnail;

		/// <summary>How a count of this item reads: {0} the name, {1} the count (optional fourth column).</summary>
		public string unitFormat;

		public Item(string[] rec)
		{
			detail_id = int.Parse(rec[0]);
			name = rec[1];
			thumbnail = rec[2];
			unitFormat = (rec.Length > 3 && rec[3].Length > 0) ? rec[3] : "{0} x{1}";
		}
	}
}
