namespace Wizard
{
	/// <summary>
	/// An AI that shows no emotes.
	/// </summary>
	public class AIEmoteCtrlNull : IAIEmoteCtrl
	{
	}
}
