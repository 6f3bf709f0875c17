/*
 * Rank-battle finish-load request. On success it records matching_state, then handles the
 * discovered_reward entry. If that entry holds a grade_id, a reward object on GameMgr is created
 * once, filled and left inactive. If the entry is absent, the saved reward grade and text are
 * reset to 0 and empty. If the entry is present but has no grade_id, nothing changes.
 */
using System;
using LitJson;

namespace Wizard
{
	//--------------------------------------
	public class RankBattleFinishLoadTask : FinishLoadTaskBase
	{
		private const string _rankWinnerData = "discovered_reward";

		public RankBattleFinishLoadTask()
		{
			type = ApiType.Type.RankBattleFinishLoad;
		}

		public void SetParameter()
		{
			RankBattleFinishLoadTaskParam param = new RankBattleFinishLoadTaskParam();
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			int ret = base.Parse();
			if( ret != 1 )
			{
				return ret;
			}
			//マッチング情報をセット.
			SettingFinishLoadData();

			GameMgr game_mgr = GameMgr.GetIns();
			if( ResponseData["data"].Keys.Contains( _rankWinnerData ) == true )
			{
				if( ResponseData["data"][_rankWinnerData].Keys.Contains( "grade_id" ) == true )
				{
					JsonData grade_id = ResponseData["data"][_rankWinnerData]["grade_id"];
					JsonData reward_message = ResponseData["data"][_rankWinnerData]["reward_message"];

					// The reward object is created only once and then reused, so later responses
					// only update its grade and message.
					if( game_mgr._rankWinnerReward == null )
					{
						game_mgr._rankWinnerReward = UIManager.GetInstance().createRankWinnerReward();
					}

					game_mgr._rankWinnerReward.SetInfomation( grade_id.ToInt(), reward_message.ToString() );
					// Left inactive after it is filled, so receiving the reward does not show it
					// here.
					game_mgr._rankWinnerReward.gameObject.SetActive( false );
				}
			}
			else
			{
				//ランキング報酬情報が空なら条件はある物の
				//ランキング報酬が無し（ボーダー未満）なら結果発表で対応するので
				//ここで情報を初期化しておく
				PlayerPrefsWrapper.SetValue
					( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE, 0 );
				// Clears the saved reward text together with the grade reset just above.
				PlayerPrefsWrapper.SetValue
					( PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING, string.Empty );
			}

			return ret;
		}

		public class RankBattleFinishLoadTaskParam : BaseParam
		{
		}
	}
}
