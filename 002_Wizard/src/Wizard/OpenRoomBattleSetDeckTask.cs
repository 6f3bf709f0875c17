/*
 * Tells the server which deck number to use in an open or event room; success needs nothing beyond
 * the base result code.
 */
using System;

namespace Wizard
{
	public class OpenRoomBattleSetDeckTask : BaseTask
	{
		public class OpenRoomBattleSetDeckTaskParam : BaseParam
		{
			public int deck_no;
		}

		public OpenRoomBattleSetDeckTask (bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomBattleSetDeck : ApiType.Type.OpenRoomBattleSetDeck;
		}

		public void SetParameter (int deck_no)
		{
			var param = new OpenRoomBattleSetDeckTaskParam ();
			param.deck_no = deck_no;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			return result;
		}

	}
}
