/*
 * Base class for battle-finish requests. SettingFinishBattleParameter builds a BattleFinishParam,
 * installs it as the request parameters and keeps the class id for the subclass's Parse.
 * IsResponseDataExist lets a subclass skip result parsing when the data object is missing or
 * empty.
 */
using UnityEngine;
using LitJson;

//バトル終了タスク.
public class FinishTaskBase : Wizard.BaseTask
{
	protected const string data_str = "data";

	protected int classId;		//クラス変更チェック用.

	public FinishTaskBase()
	{
		//リトライしない
		SkipCuteTimeOutPopup();
		SkipCuteHttpStatusErrorPopup();
		SkipAllCuteResultCodeCheckErrorPopup();
	}

	public bool IsResponseDataExist( JsonData response )
	{
		JsonData res = response[ data_str ];
		// A null data entry and an empty one both count as having no result.
		if( res == null || res.Count == 0 )
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	//バトル終了時必要なパラメータを設定する
	public BattleFinishParam SettingFinishBattleParameter( int class_id, int total_turn, int evolve_count, int enemy_evolve_count )
	{
		// Saved so that Parse can later update the statistics of the class used in this battle.
		classId = class_id;
		BattleFinishParam param = new BattleFinishParam();
		param.class_id = class_id;
		param.total_turn = total_turn;
		param.evolve_count = evolve_count;
		param.enemy_evolve_count = enemy_evolve_count;
		Params = param;
		return param;
	}
}
