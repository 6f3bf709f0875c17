/*
 * Response wrapper whose data field carries the list of emblems the user owns.
 */
using System.Collections.Generic;

/// <summary>
/// 称号情報データクラス
/// </summary>
public class EmblemInfo : HeaderData
{
	public EmblemInfoDetail data;
}

public class EmblemInfoDetail
{
	/**ユーザーが所持する称号リスト */
	public List<UserEmblem> user_emblem_list;
}
