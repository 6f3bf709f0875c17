using System.Collections.Generic;

using Wizard.UI.LoginBonus;

using LitJson;

public class Load : HeaderData
{
	/// <summary>
	/// Login payload. Most lists and objects stay null when the response leaves them out.
	/// </summary>
	public LoadDetail data;
}

public class LoadDetail
{
	// プレイヤーの情報
	public UserInfo user_info;
	// プレイヤーの所持クリスタルの情報
	public UserCrystalCount user_crystal_count;
	// プレイヤーのチュートリアルの進行状況
	public UserTutorial user_tutorial;

	/** プレイヤーのデッキ情報のリスト */
	public JsonData user_deck_list;

	/// <summary>
	/// 獲得している称号IDのリスト
	/// </summary>
	public List<int> acquired_emblem_list;

	/// <summary>
	/// 獲得している背号IDのリスト
	/// </summary>
	public List<int> acquired_degree_list;

	/** 獲得しているスキンIDのリスト */
	public List<int> _acquiredSkinList;

	/** 獲得しているスリーブIDのリスト */
	public List<int> user_sleeve_list;

	/** プレイヤーの持っているカードの情報 */
	public List<UserCard> user_card_list;

	/** ユーザーの設定情報 */
	public UserConfig user_config;

	/** デッキのデフォルト名リスト */
	public List<DefaultDeck> default_deck_list;

	#region ランク関係

	/** ユーザーHPのランク */
	public UserRank user_rank;

	/** ユーザー昇格戦の情報 */
	public UserPromotionMatch user_promotion_match;

	/** ランク情報のリスト */
	public List<RankInfo> rank_info_list;

	#endregion

	/** パーティーキャラ経験値情報のリスト */
	public List<ClassCharaExp> class_chara_exp_list;

	/** ローディング画像で使わない用に登録されてるカードのリスト */
	public List<int> loading_exclusion_card_list;

	/** バトル復帰状態ステータス:0=非対戦関係 1=マッチング 2=対戦*/
	public int battle_recovery_status;

	/**
	 * デフォルトの称号ID
	 */
	public int _defaultEmblemId;

	/**
	 * デフォルトの背号ID
	 */
	public int _defaultDegreeId;

	/// <summary>
	/// 通常ログインボーナスのデータ
	/// </summary>
	public NormalData _normalLoginBonusData;
	/// <summary>
	/// 継続ログインボーナスのデータ
	/// </summary>
	public ContinuousData _continuousLoginBonusData;
	/// <summary>
	/// 特別ログインボーナスのデータ
	/// </summary>
	public SpecialData _specialLoginBonusData;

	/**
	 * バナーリスト
	 */
	public List<MyPageBanner.BannerInfo> _bannerList;

	/// <summary>
	/// デイリーBP購入可能回数情報
	/// </summary>
	public Dictionary<string, int> user_pack_ticket;

	/// <summary>
	/// 称号の所持情報を返す.
	/// </summary>
	public bool IsAcquiredEmblem(int emblemId)
	{
		// acquired_emblem_list must be set before calling, because there is no null check.
		// Contains is a linear scan.
		return acquired_emblem_list.Contains(emblemId);
	}

	/// <summary>
	/// 背号の所持情報を返す.
	/// </summary>
	public bool IsAcquiredDegree(int degreeId)
	{
		// acquired_degree_list must be set before calling, because there is no null check.
		return acquired_degree_list.Contains(degreeId);
	}

	/// <summary>
	/// ログインボーナスデータがあるか
	/// </summary>
	public bool IsExistLoginBonusData()
	{
		// Only the normal bonus is checked. Continuous or special data on its own reports false.
		return (_normalLoginBonusData != null);
	}
}
