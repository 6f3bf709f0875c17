using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Picks the emote an AI shows at its occasions; null when it shows none.
	/// </summary>
	public interface IAIEmoteCtrl
	{
	}
}
