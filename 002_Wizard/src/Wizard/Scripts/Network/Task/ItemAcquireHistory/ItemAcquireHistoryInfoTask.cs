/*
 * Fetches the item acquisition history with an empty parameter object and, on a result of 1,
 * replaces Wizard.Data.ItemAcquireHistoryInfo with an object built from data.histories.
 */
using Wizard.Scripts.Network.Data.TaskData;
using Debug = Cute.Cute_Debug;

namespace Wizard.Scripts.Network.Task.ItemAcquireHistory
{
	public class ItemAcquireHistoryInfoTask : BaseTask
	{
		public ItemAcquireHistoryInfoTask()
		{
			type = ApiType.Type.ItemAcquireHistoryInfo;
		}

		public void SetParameter()
		{
			var param = new ItemAcquireHistoryInfoTaskParam();
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}

			LitJson.JsonData jsonDate = ResponseData[ "data" ];

			// The full Wizard.Data name is needed because, inside this namespace, Data would
			// resolve to the Wizard.Scripts.Network.Data namespace.
			Wizard.Data.ItemAcquireHistoryInfo = new ItemAcquireHistoryInfo( jsonDate[ "histories" ] );

			return result;
		}
		
		public class ItemAcquireHistoryInfoTaskParam : BaseParam
		{
		}
	}
}
