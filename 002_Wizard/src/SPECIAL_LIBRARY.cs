/// <summary>
/// A card pool a lot skill draws from other than the player's own deck, as the network battle
/// reports it. NONE: the deck.
/// </summary>
public enum SPECIAL_LIBRARY
{
	NONE = 0,
}
