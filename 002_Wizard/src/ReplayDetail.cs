/*
 * Turns one replay/detail reply into plain fields for the replay screen. The match values and both
 * sides' profiles are read key by key through LitJson conversions. The decks and the play list are
 * nested JSON, so they are written back to text and parsed again with MiniJSON, which yields
 * generic lists and dictionaries. Each key is read directly, with no check that it is present.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One replay as replay/detail answers it: both sides (the replay's owner and the opponent),
/// their decks, the stage, seed and first player, the result, and the battle's message log as a
/// "Watch" message ({"uri": "Watch", "playlist": [...]}).
/// </summary>
public class ReplayDetail
{
	public long battle_id;
	public bool is_win;
	public bool is_two_pick;
	public int field_id;
	public int seed;
	/// <summary>The viewer id of the player who went first.</summary>
	public int first_turn;

	public int viewer_id;
	public string name;
	public int emblem_id;
	public int degree_id;
	public string country_code;
	public int battle_point;
	public int rank;
	public int class_id;
	public int chara_id;
	public int sleeve_id;
	/// <summary>
	/// Read from "is_official", so the field name and the reply key differ; the opponent's flag
	/// likewise comes from "opponent_is_official".
	/// </summary>
	public bool IsOfficialUser;

	public int opponent_viewer_id;
	public string opponent_name;
	public int opponent_emblem_id;
	public int opponent_degree_id;
	public string opponent_country_code;
	public int opponent_battle_point;
	public int opponent_rank;
	public int opponent_class_id;
	public int opponent_chara_id;
	public int opponent_sleeve_id;
	public bool IsOpponentOfficialUser;

	/// <summary>Each side's deck: {"idx": 1-based position, "cardId"}.</summary>
	public List<object> deck;
	public List<object> opponent_deck;

	/// <summary>
	/// The MiniJSON form of the "Watch" message; the playlist entries inside stay as nested
	/// List&lt;object&gt; and Dictionary&lt;string, object&gt; values.
	/// </summary>
	public Dictionary<string, object> play_list;

	public ReplayDetail(JsonData data)
	{
		battle_id = data["battle_id"].ToLong();
		is_win = data["is_win"].ToBoolean();
		is_two_pick = data["is_two_pick"].ToBoolean();
		field_id = data["field_id"].ToInt();
		seed = data["seed"].ToInt();
		first_turn = data["first_turn"].ToInt();

		viewer_id = data["viewer_id"].ToInt();
		name = data["name"].ToString();
		emblem_id = data["emblem_id"].ToInt();
		degree_id = data["degree_id"].ToInt();
		country_code = data["country_code"].ToString();
		battle_point = data["battle_point"].ToInt();
		rank = data["rank"].ToInt();
		class_id = data["class_id"].ToInt();
		chara_id = data["chara_id"].ToInt();
		sleeve_id = data["sleeve_id"].ToInt();
		IsOfficialUser = data["is_official"].ToBoolean();

		opponent_viewer_id = data["opponent_viewer_id"].ToInt();
		opponent_name = data["opponent_name"].ToString();
		opponent_emblem_id = data["opponent_emblem_id"].ToInt();
		opponent_degree_id = data["opponent_degree_id"].ToInt();
		opponent_country_code = data["opponent_country_code"].ToString();
		opponent_battle_point = data["opponent_battle_point"].ToInt();
		opponent_rank = data["opponent_rank"].ToInt();
		opponent_class_id = data["opponent_class_id"].ToInt();
		opponent_chara_id = data["opponent_chara_id"].ToInt();
		opponent_sleeve_id = data["opponent_sleeve_id"].ToInt();
		IsOpponentOfficialUser = data["opponent_is_official"].ToBoolean();

		// ToJson gives the LitJson node's text, and MiniJSON parses it again. The `as` cast leaves
		// the field null when that node is not a JSON array, so readers of deck and opponent_deck
		// must allow for null.
		deck = MiniJSON.Json.Deserialize(data["deck"].ToJson()) as List<object>;
		opponent_deck = MiniJSON.Json.Deserialize(data["opponent_deck"].ToJson()) as List<object>;
		// Likewise null when "play_list" is not a JSON object.
		play_list = MiniJSON.Json.Deserialize(data["play_list"].ToJson()) as Dictionary<string, object>;
	}
}
