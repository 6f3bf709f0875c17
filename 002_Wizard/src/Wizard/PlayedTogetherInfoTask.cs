/*
 * Fetches play history: after Initialize, each element of data.histories becomes a
 * PlayedTogetherHistory appended to Data.PlayedTogetherInfo in response order; no server time is
 * read.
 */
using UnityEngine;

namespace Wizard
{
	public class PlayedTogetherInfoTask : BaseTask
	{
		public PlayedTogetherInfoTask()
		{
			type = ApiType.Type.PlayedTogetherInfo;
		}

		public void SetParameter()
		{
			PlayedTogetherInfoTaskParam param = new PlayedTogetherInfoTaskParam();

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			Data.PlayedTogetherInfo.Initialize();

			LitJson.JsonData histories = ResponseData[ "data" ][ "histories" ];
			// An empty histories array leaves the list as Initialize left it.
			for( int i = 0 ; i < histories.Count ; i++ )
			{
				LitJson.JsonData history = histories[ i ];
				PlayedTogetherHistory playedTogetherHistory = new PlayedTogetherHistory( history );
				Data.PlayedTogetherInfo.data.historyList.Add( playedTogetherHistory );
			}

			return result;
		}
		
		public class PlayedTogetherInfoTaskParam : BaseParam
		{
		}
	}
}
