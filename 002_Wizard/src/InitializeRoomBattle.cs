/*
 * Room battle and challenge initialisation result holding two nested maps of EventBattleResult,
 * one for the player and one for the opponent; both start null.
 */
using System.Collections.Generic;

using LitJson;
using Http;

/// <summary>
/// ルーム対戦とチャレンジ初期化時に使うの結果データ
/// </summary>
public class InitializeRoomBattle : HeaderData
{
	public InitializeRoomBattle() : base()
	{
	}

	/// <summary>自分の対戦結果マップ</summary>
	public Dictionary<int, Dictionary<int, EventBattleResult>> MyResultMap { get; set; }

	/// <summary>相手の対戦結果マップ</summary>
	public Dictionary<int, Dictionary<int, EventBattleResult>> OppoResultMap { get; set; }

}
