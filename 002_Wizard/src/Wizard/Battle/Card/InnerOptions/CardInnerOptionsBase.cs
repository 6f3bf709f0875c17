namespace Wizard.Battle.Card.InnerOptions
{
	/// <summary>
	/// The options a battle gives a side's cards as they are made (an inner options builder makes
	/// them alongside the leaders' emotes).
	/// </summary>
	public class CardInnerOptionsBase
	{
	}
}
