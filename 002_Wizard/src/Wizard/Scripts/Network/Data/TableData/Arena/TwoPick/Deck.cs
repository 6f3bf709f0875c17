using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// The deck of a two pick entry. Reply keys (deck_info): entry_id, class_id, leader_skin_id,
	/// card_ids, is_select_completed.
	/// </summary>
	public class Deck
	{
		public int entryId;
		public int classId;
		public int SkinId;
		public int[] cardIds = new int[0];
		/// <summary>All picks are made.</summary>
		public bool isSelectCompleted;

		public Deck()
		{
		}

		public Deck(JsonData data)
		{
			entryId = data["entry_id"].ToInt();
			classId = data["class_id"].ToInt();
			SkinId = data["leader_skin_id"].ToInt();
			isSelectCompleted = data["is_select_completed"].ToBoolean();
			JsonData ids = data["card_ids"];
			cardIds = new int[ids.Count];
			for (int i = 0; i < ids.Count; i++)
			{
				cardIds[i] = ids[i].ToInt();
			}
		}
	}
}
