using System.Collections.Generic;
using LitJson;

/// <summary>
/// A network battle the player can resume, as battle/get_recevery_params answers it: both sides,
/// the player's deck, the stage, seed and first player, the node server and battle, how far the
/// messages each way went, whether the mulligan was done, and the battle's message log as a
/// "Watch" message ({"uri": "Watch", "playlist": [...]}).
/// </summary>
public class BattleRecoveryInfo
{
	public long battle_id;
	public string node_server_url;
	public int field_id;
	public int seed;
	/// <summary>The viewer id of the player who went first.</summary>
	public int first_turn;
	/// <summary>The player owns the room the battle was fought in (room battles).</summary>
	public bool is_owner;
	public bool is_mulligan_end;
	/// <summary>The last battle message the server sent the player.</summary>
	public int play_seq;
	/// <summary>The last message the server got from the player.</summary>
	public int pub_seq;

	public int viewer_id;
	public string name;
	public int emblem_id;
	public int degree_id;
	public string country_code;
	public int rank;
	public int chara_id;
	public int sleeve_id;
	public bool IsOfficialUser;

	public int opponent_viewer_id;
	public string opponent_name;
	public int opponent_emblem_id;
	public int opponent_degree_id;
	public string opponent_country_code;
	public int opponent_rank;
	public int opponent_battle_point;
	public int opponent_master_point;
	public bool is_opponent_master_rank;
	public int opponent_chara_id;
	public int opponent_sleeve_id;
	public bool IsOpponentOfficialUser;

	/// <summary>The player's deck: {"idx": 1-based position, "cardId"}.</summary>
	public List<object> deck;
	public List<object> opponent_deck;

	public Dictionary<string, object> play_list;

	public BattleRecoveryInfo(JsonData data)
	{
		battle_id = data["battle_id"].ToLong();
		node_server_url = data["node_server_url"].ToString();
		field_id = data["field_id"].ToInt();
		seed = data["seed"].ToInt();
		first_turn = data["first_turn"].ToInt();
		is_owner = data["is_owner"].ToBoolean();
		is_mulligan_end = data["is_mulligan_end"].ToBoolean();
		play_seq = data["play_seq"].ToInt();
		pub_seq = data["pub_seq"].ToInt();

		viewer_id = data["viewer_id"].ToInt();
		name = data["name"].ToString();
		emblem_id = data["emblem_id"].ToInt();
		degree_id = data["degree_id"].ToInt();
		country_code = data["country_code"].ToString();
		rank = data["rank"].ToInt();
		chara_id = data["chara_id"].ToInt();
		sleeve_id = data["sleeve_id"].ToInt();
		IsOfficialUser = data["is_official"].ToBoolean();

		opponent_viewer_id = data["opponent_viewer_id"].ToInt();
		opponent_name = data["opponent_name"].ToString();
		opponent_emblem_id = data["opponent_emblem_id"].ToInt();
		opponent_degree_id = data["opponent_degree_id"].ToInt();
		opponent_country_code = data["opponent_country_code"].ToString();
		opponent_rank = data["opponent_rank"].ToInt();
		opponent_battle_point = data["opponent_battle_point"].ToInt();
		opponent_master_point = data["opponent_master_point"].ToInt();
		is_opponent_master_rank = data["is_opponent_master_rank"].ToBoolean();
		opponent_chara_id = data["opponent_chara_id"].ToInt();
		opponent_sleeve_id = data["opponent_sleeve_id"].ToInt();
		IsOpponentOfficialUser = data["opponent_is_official"].ToBoolean();

		deck = MiniJSON.Json.Deserialize(data["deck"].ToJson()) as List<object>;
		opponent_deck = MiniJSON.Json.Deserialize(data["opponent_deck"].ToJson()) as List<object>;
		play_list = MiniJSON.Json.Deserialize(data["play_list"].ToJson()) as Dictionary<string, object>;
	}
}
