using System.Collections.Generic;

/// <summary>
/// The replay list sits in Items, not in a data field like the other replies.
/// </summary>
public class ReplayInfo : HeaderData
{
	/// <summary>
	/// リプレイ通信ボディ
	/// </summary>
	public List<ReplayInfoItem> Items;

}
