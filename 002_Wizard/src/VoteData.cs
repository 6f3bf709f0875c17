using System;
using System.Collections.Generic;

/// <summary>
/// 投票情報のデータクラス
/// </summary>
public class VoteData : HeaderData
{
	/// <summary>投票済み（true：済/false：未）</summary>
	public Boolean is_vote;
	/// <summary>投票情報_タイトル文言</summary>
	public String title_text;
	/// <summary>投票情報_投票前説明文言</summary>
	public String before_content_text;
	/// <summary>投票情報_投票後説明文言</summary>
	public String after_content_text;
	/// <summary>投票情報_ツイートに表示される文言</summary>
	public String tweet_text;
	/// <summary>投票情報_ツイートに付与するタグ</summary>
	public String tweet_tag;
	/// <summary>投票情報_ツイート画像</summary>
	public String tweet_url;
	/// <summary>投票情報_ツイート用背景画像名</summary>
	public String tweet_image;
	/// <summary>投票名(例：総選挙2014年5月用)</summary>
	public String vote_name;
	/// <summary>投票キャラ所属クランマップ(KEY：クランID, VALUE:クラン名称)</summary>
	public Dictionary<int, String> vote_target_list;
}
