/*
 * Free-match finish request. On success with a non-empty data object, it builds a new
 * FreeMatchFinishDetail and fills it from the response through BattleFinishResponsProcessing.
 */
using System;
using LitJson;
using Wizard.Scripts.Network.Data.TableData;


namespace Wizard
{
	public class FreeBattleFinishTask : FinishTaskBase
	{
		
		public FreeBattleFinishTask()
		{
			this.type = ApiType.Type.FreeMatchFinish;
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
				return ret;
			}

			//バトル情報作成
			Data.FreeMatchFinish.data = new FreeMatchFinishDetail();
			BattleFinishResponsProcessing processing = new BattleFinishResponsProcessing();
			processing.Processing( ResponseData, Data.FreeMatchFinish.data );

			return ret;
		}



	}

}
