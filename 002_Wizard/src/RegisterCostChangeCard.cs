using System.Collections.Generic;

/// <summary>
/// A cost change of a card the opponent cannot see yet, for the battle server.
/// </summary>
public class RegisterCostChangeCard : RegisterActionBase
{
	/// <summary>
	/// The keys of the data sent.
	/// </summary>
	public enum CostChangeParameter
	{
		idx,
		cost,
		isSelf,
	}

	public RegisterCostChangeCard(BattleCardBase card, int cost)
	{
		Index = card.Index;
		IsSelf = card.IsPlayer;
		Cost = cost;
		AddActionLog("Add RegisterCostChangeCard ", card, cost);
	}

	/// <summary>
	/// The index of the card whose cost changed.
	/// </summary>
	public int Index { get; private set; }

	/// <summary>
	/// The card is the sending side's.
	/// </summary>
	public bool IsSelf { get; private set; }

	/// <summary>
	/// The card's cost after the change.
	/// </summary>
	public int Cost { get; private set; }

	public override Dictionary<string, object> MakeSendData()
	{
		var sendData = new Dictionary<string, object>();
		if (!isNotIndex)
		{
			sendData.Add(CostChangeParameter.idx.ToString(), Index);
		}
		sendData.Add(CostChangeParameter.cost.ToString(), Cost);
		sendData.Add(CostChangeParameter.isSelf.ToString(), IsSelf ? 1 : 0);
		return sendData;
	}
}
