/// <summary>
/// One chapter of a story as the quest info reply sends it (story_master_list).
/// </summary>
public class QuestMaster
{
	/// <summary>
	/// A reward for clearing the chapter.
	/// </summary>
	public class QuestReward
	{
		public int reward_type;
		public int reward_id;
		public int reward_number;
	}

	/// <summary>The story (the server's story_id); a class's story has the class id.</summary>
	public int quest_id;
	public int chapter_id;
	/// <summary>Chapter that opens after this one; 0 at the end of the story.</summary>
	public int next_chapter_id;
	/// <summary>Chapter icon position on the area map, as text.</summary>
	public string x_coordinate = "0";
	public string y_coordinate = "0";
	/// <summary>The chapter has a battle after its scenario.</summary>
	public bool _isExistBattle;
	/// <summary>The enemy's class character (chara_id).</summary>
	public int enemy_class_id;
	public int enemy_ai_logic_level;
	public int enemy_ai_deck_level;
	public int enemy_ai_max_life;
	/// <summary>Background number of the area map, as text.</summary>
	public string bg_file_name = "0";
	public int battle3dfield_id;
	/// <summary>Character the player must use (chara_id); 0 for the deck's own.</summary>
	public int skin_id_override;
	public int player_emotion_override;
	public int enemy_emotion_override;
	/// <summary>False while the chapter's decks are under maintenance.</summary>
	public bool is_available_deck = true;
	public string chapter_effect_path = string.Empty;
	public string chapter_clear_text_id = string.Empty;
	public QuestReward[] reward = new QuestReward[0];
}
