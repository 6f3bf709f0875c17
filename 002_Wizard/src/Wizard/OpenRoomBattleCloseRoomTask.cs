/*
 * Closes an open room or a convention room, chosen by the constructor flag. It has no parameters
 * and no response handling beyond the base parse.
 */
namespace Wizard
{
	public class OpenRoomBattleCloseRoomTask : BaseTask
	{
		public OpenRoomBattleCloseRoomTask( bool isConvention )
		{
			type = isConvention ? ApiType.Type.EventRoomBattleCloseRoom : ApiType.Type.OpenRoomBattleCloseRoom;
		}

		public void SetParameter()
		{
			OpenRoomBattleCloseRoomTaskParam param = new OpenRoomBattleCloseRoomTaskParam();
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			int ret = base.Parse();
			if ( ret != 1 )
			{
				return ret;
			}

			return ret;
		}

		//--------------------------------------
		public class OpenRoomBattleCloseRoomTaskParam : BaseParam
		{
		}
	}
}
