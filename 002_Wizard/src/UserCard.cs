/// <summary>
/// A card the user owns and how many copies.
/// </summary>
public class UserCard
{
	public int card_id;
	public int number;
}
