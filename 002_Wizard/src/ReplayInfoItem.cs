using System;

/// <summary>
/// リプレイ通信ボディ
/// </summary>
public class ReplayInfoItem
{
    /// <summary>
    /// バトルタイプ
    /// </summary>
    public int battle_type;

    /// <summary>
    /// バトルID
    /// </summary>
    public long battle_id;

    /// <summary>
    /// 対戦相手名
    /// </summary>
    public string opponent_name;

    /// <summary>
    /// クラス
    /// </summary>
    public int class_id;

    /// <summary>
    /// 対戦相手クラス
    /// </summary>
    public int opponent_class_id;

    /// <summary>
    /// 対戦相手国コード
    /// </summary>
    public string opponent_country_code;

    /// <summary>
    /// 対戦相手のエンブレム
    /// </summary>
    public string opponent_emblem_id;

    /// <summary>
    /// 対戦相手の階級
    /// </summary>
    public string opponent_degree_id;

    /// <summary>
    /// 勝敗
    /// </summary>
    public bool is_win;

    /// <summary>
    /// 試合開始時間
    /// </summary>
    public DateTime battle_start_time;
}
