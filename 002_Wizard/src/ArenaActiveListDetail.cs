/*
 * Reads one arena entry's join flag, its BP, rupy and ticket costs, and its required ticket count
 * from fixed JSON keys.
 */
using LitJson;

//
// アリーナの開催状況のデータ
//
public class ArenaActiveListDetail
{
	// 参加中かどうか
	public bool isJoin;

	// BP
	public int cost;

	// ルピー
	public int rupyCost;

	// チケット
	public int ticketCost;

	// 参加に必要なチケット枚数
	public int ticketNum;

	public ArenaActiveListDetail(JsonData data)
	{
		this.isJoin = data["is_join"].ToBoolean();
		this.cost = data["cost"].ToInt();
		this.rupyCost = data["rupy_cost"].ToInt();
		this.ticketCost = data["ticket_cost"].ToInt();
		this.ticketNum = data["ticket_number"].ToInt();
	}
}
