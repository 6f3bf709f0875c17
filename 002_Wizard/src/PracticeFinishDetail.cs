using System.Collections.Generic;

/// <summary>
/// What the server answers at the end of a practice battle: MatchFinishBase's result, class
/// experience and achievements, with the rewards the achievements gave.
/// </summary>
public class PracticeFinishDetail : MatchFinishBase
{
	/// <summary>Rewards of the missions and achievements reached.</summary>
	public List<ReceivedReward> Rewards { get { return AchievedInfo._rewards; } }
}
