/*
 * Mail list response: data separates current mail from received or expired mail history.
 */
using System.Collections.Generic;

/// <summary>
/// メール一覧情報
/// </summary>
public class MailTop : HeaderData
{
	public MailDataDetail data;
}

public class MailDataDetail
{
	/** メール情報のリスト */
	public List<MailData> mail_data_list;
	/** 受け取り済み、もしくは期間切れメール情報のリスト */
	public List<MailData> mail_history_list;
}
