/// <summary>
/// A cost change of a card the opponent cannot see yet, for the battle server.
/// </summary>
public class RegisterCostChangeCard : RegisterActionBase
{
	/// <summary>
	/// The index of the card whose cost changed.
	/// </summary>
	public int Index { get; private set; }

	/// <summary>
	/// The card is the sending side's.
	/// </summary>
	public bool IsSelf { get; private set; }
}
