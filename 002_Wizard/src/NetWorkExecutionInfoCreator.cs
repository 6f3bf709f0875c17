using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The execution of a received play or evolution: its card and the cards the sender's skills
/// picked, sorted into those this board accepts and those it does not.
/// </summary>
public class NetWorkExecutionInfoCreator
{
	public NetWorkExecutionInfoCreator(BattleCardBase actingCard, IEnumerable<BattleCardBase> selectedCards)
	{
		ActingCard = actingCard;
		ApprovedCards = selectedCards == null ? new List<BattleCardBase>() : selectedCards.ToList();
		UnapprovedCards = new List<BattleCardBase>();
	}

	public BattleCardBase ActingCard { get; private set; }
	public List<BattleCardBase> ApprovedCards { get; private set; }
	public List<BattleCardBase> UnapprovedCards { get; private set; }

	/// <summary>Moves the picked cards that fail the test to the unapproved ones.</summary>
	public void Approve(System.Func<BattleCardBase, bool> isApproved)
	{
		foreach (BattleCardBase card in ApprovedCards.Where(c => !isApproved(c)).ToList())
		{
			ApprovedCards.Remove(card);
			UnapprovedCards.Add(card);
		}
	}
}
