/*
 * Holds the user's tutorial_step together with named constants for step and action values. Step
 * values are not consecutive: 0 before login, then 1, 11 and 21, and 100 once the tutorial ends.
 * The action numbers 1 and 2 are a separate numbering.
 */
using System;

public class UserTutorial : HeaderData
{
	/** チュートリアルステップ：0:未ログイン */
	public const int PRE_TUTORIAL_STEP = 0;
	/** 実行アクション番号：ユーザーID入力 */
	public const int ENTER_USER_ID_ACTION_NUMBER = 1;
	/** 実行アクション番号：プロローグのステージをクリアした*/
	public const int CLEARED_PROLOGUE_ACTION_NUMBER = 2;
	/** チュートリアルステップ：1:ログイン後のデッキ選択の強制 */
	public const int TUTORIAL_STEP0 = 1;
	/** チュートリアルステップ：11:プロローグのステージ1 */
	public const int TUTORIAL_STEP1 = 11;
	/** チュートリアルステップ：21:プロローグのデッキ編成 */
	public const int TUTORIAL_STEP2 = 21;
	/** チュートリアルステップ：100:チュートリアル終了 */
	public const int TUTORIAL_END = 100;

	/** チュートリアルステップ*/
	public int tutorial_step;
	/** 作成日時*/
	public String create_time;
	/** 更新日時*/
	public String update_time;
	/** 削除日時*/
	public String delete_time;
	/** 影響行数*/
	public String affected_rows;
}
