/// <summary>
/// A card of a network battle as the realtime server reports it (mulligan, recovery): its place
/// in the deck, its id and the changes made to it.
/// </summary>
public class CardDataModel
{
	/// <summary>The card's index in its player's cards.</summary>
	public int Index;
	public int CardId;
	/// <summary>Cost to play it now.</summary>
	public int playCardCost;
	public int AddAtk;
	public int AddLife;
	public CardBasePrm.ClanType Clan;
	/// <summary>The clan was changed from the printed one.</summary>
	public bool SetClan;
}
