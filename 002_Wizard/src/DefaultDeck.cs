/// <summary>
/// The default deck the server gives for a class.
/// </summary>
public class DefaultDeck
{
	/// <summary>Class id (the server's class_id).</summary>
	public int class_chara_id;
	public int[] card_id_array = new int[0];
	/// <summary>1 when the deck is complete, as the server sends it.</summary>
	public int is_complete_deck;
	/// <summary>1 when the deck can be used, as the server sends it.</summary>
	public int is_available_deck;
}
