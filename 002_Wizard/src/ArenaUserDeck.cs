using System;

/// <summary>
/// ユーザデッキ情報
/// </summary>
public class ArenaUserDeck : HeaderData
{

	/// <summary> モード 1:GP-RPG 2:GP-コンペティション</summary>
	public int mode;

	/// <summary> オブジェクトキャラ(クラスキャラ)id</summary>
	public int class_chara_id;

	/// <summary>
	/// カードids
	/// デッキカードの配列
	/// </summary>
	public int[] card_id_array;

	/** デッキ完成フラグ */
	public int is_complete_deck;

	/** 対戦相手のビューワーID */
	public int opponent_viewer_id;

	/** 作成日時 */
	public String create_time;

	/** 更新日時*/
	public String update_time;

	/** 削除日時*/
	public String delete_time;

	/** 影響行数*/
	public String affected_rows;
}
