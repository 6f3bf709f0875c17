/// <summary>One card drawn from an opened card pack.</summary>
public class CardPack
{
	public int card_id;

	public int rarity;
}
