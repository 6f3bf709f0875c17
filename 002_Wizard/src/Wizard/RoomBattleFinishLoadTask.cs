/*
 * Reports load completion for an open or event room battle with an empty parameter and error
 * popups suppressed.
 */
using System;

namespace Wizard
{
	public class RoomBattleFinishLoadTask : FinishLoadTaskBase
	{
		public class RoomBattleFinishLoadTaskParam : BaseParam
		{
		}

		public RoomBattleFinishLoadTask (bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomBattleFinishLoad : ApiType.Type.OpenRoomBattleFinishLoad;
            SkipCuteTimeOutPopup();
            SkipCuteHttpStatusErrorPopup();
            SkipAllCuteResultCodeCheckErrorPopup();
		}

		/// <summary>
		/// Virtual so RoomBattle2PickFinishLoadTask can send its own parameter type.
		/// </summary>
		public virtual void SetParameter ()
		{
			var param = new RoomBattleFinishLoadTaskParam ();
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			// A fresh DoMatchingDetail is installed before SettingFinishLoadData runs, so that
			// method works on a clean object.
			Data.DoMatchingDetail.data = new DoMatchingDetail ();
			SettingFinishLoadData ();

			return result;
		}
	}
}
