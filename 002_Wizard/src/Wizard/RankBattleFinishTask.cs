/*
 * Rank-match finish request. On success with data, it builds a RankMatchFinishDetail from the
 * response and turns battle_point and master_point into differences from the stored player values.
 * It swaps the rank texture when the rank changed and adds this battle, and any win, to the class
 * saved by SettingFinishBattleParameter. It also records the server time together with the local
 * time since startup.
 */
using System;
using LitJson;
using Wizard.Scripts.Network.Data.TableData;


namespace Wizard
{
	//--------------------------------------
	public class RankBattleFinishTask : FinishTaskBase
	{
		public RankBattleFinishTask()
		{
			this.type = ApiType.Type.RankMatchFinish;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			int ret = base.Parse();
			if ( ret != 1 )
			{
				return ret;
			}


			//データがあったら
			if ( IsResponseDataExist( ResponseData ) == false )
			{
				// With empty data, no statistics are updated and the earlier RankMatchFinish.data
				// stays in place.
				return ret;
			}

			//バトル情報作成
			Data.RankMatchFinish.data = new RankMatchFinishDetail();
			//こちらのデータも作っておく( CreateBattleFinishDetailから作成しているのでnullが入る)
			Data.RankMatchFinish.data.before_battle_point = 0;
			// battle_point and master_point are overwritten after Processing anyway. The zeros
			// matter only to the fields that Processing leaves alone.
			Data.RankMatchFinish.data.battle_point = 0;
			Data.RankMatchFinish.data.before_master_point = 0;
			Data.RankMatchFinish.data.master_point = 0;
			Data.RankMatchFinish.data.class_chara_experience = 0;
			Data.RankMatchFinish.data.class_chara_level = 0;
			Data.RankMatchFinish.data.successive_win_number = 0;	//連勝.
			Data.RankMatchFinish.data.successive_win_bonus = 0;	//連勝ボーナス獲得.
			
			Data.RankMatchFinish.data.user_promotion_match = new UserPromotionMatch();
			BattleFinishResponsProcessing processing = new BattleFinishResponsProcessing();
			processing.Processing( ResponseData, Data.RankMatchFinish.data );

			// Stores the gain, not the total. For example, an after value of 1200 and a stored
			// 1150 give 50, and a loss gives a negative number.
			Data.RankMatchFinish.data.battle_point = Data.RankMatchFinish.data.after_battle_point - PlayerStaticData.UserBattlePoint;
			Data.RankMatchFinish.data.master_point = Data.RankMatchFinish.data.after_master_point - PlayerStaticData.UserMasterPoint;

			int ini_rank = PlayerStaticData.UserRank;
			// Strings are zero-padded to two digits, so rank 5 is passed as "05".
			if( ini_rank != Data.RankMatchFinish.data.user_rank )
			{
				PlayerStaticData.UserRankTexture.ChangeTexture( ini_rank.ToString( "00" ), Data.RankMatchFinish.data.user_rank.ToString( "00" ) );
			}


			//選択中のクラスデータにも勝敗数を反映する.
			ClassCharaPrm class_param = GameMgr.GetIns().GetDataMgrIns().GetClassPrm( classId );
			class_param.AddClassCharaBattleCount();	//バトルカウント数を足す.
			if( Data.RankMatchFinish.data.battleResult == BattleMgrBase.BATTLE_RESULT_TYPE.WIN )
			{
				//勝てば、クラスに使った勝ち数をたす.
				class_param.AddClassCharaWin();
			}

			//サーバータイムを保存しておく.
			Data.User.ConnectTime = ConvertTime.UnixTimeToDateTime( ResponseData[ "data_headers" ][ "servertime" ].ToInt() );
			// Saved at the same moment as the server time, so the two readings form a pair.
			Data.User.ConnectSinceStartUp = UnityEngine.Time.realtimeSinceStartup;

			return ret;
		}

		/// <summary>
		/// Adds no fields to BattleFinishParam.
		/// </summary>
		public class RankBattleFinishParam : BattleFinishParam
		{

		}
	}

}
