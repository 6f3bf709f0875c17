/*
 * Response wrapper whose data field carries the list of degrees the user owns.
 */
using System.Collections.Generic;

/// <summary>
/// 称号情報データクラス
/// </summary>
public class DegreeInfo : HeaderData
{
	public DegreeInfoDetail data;
}

public class DegreeInfoDetail
{
	/** ユーザーが所持する称号リスト */
	public List<UserDegree> user_degree_list;
}
