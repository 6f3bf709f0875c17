/*
 * Builds a debug API call from a method name and an optional single integer argument, with no
 * response handling beyond the base result code.
 */
using System;

namespace Wizard
{
	public class DebugTask : BaseTask
	{
		public class DebugTaskParam : BaseParam
		{
			public int param_1;
			public DebugTaskParam ()
			{
			}
		}

		/// <summary>
		/// Each recognised name selects one debug endpoint; an unrecognised name leaves type as it
		/// was before the constructor body ran.
		/// </summary>
		public DebugTask (string method_name)
		{
			if (method_name == "cache_clear") {
				this.type = ApiType.Type.DebugCacheClear;
			} else if (method_name == "plus_rupy") {
				this.type = ApiType.Type.DebugPlusRupy;
			} else if (method_name == "plus_frupy") {
				this.type = ApiType.Type.DebugPlusFrupy;
			} else if (method_name == "reset_rupy") {
				this.type = ApiType.Type.DebugResetRupy;
			} else if (method_name == "reset_frupy") {
				this.type = ApiType.Type.DebugResetFrupy;
			} else if (method_name == "update_card") {
				this.type = ApiType.Type.DebugUpdateCard;
			} else if (method_name == "update_card_1") {
				this.type = ApiType.Type.DebugUpdateCard1;
			} else if (method_name == "update_card_2") {
				this.type = ApiType.Type.DebugUpdateCard2;
			} else if (method_name == "reset_card") {
				this.type = ApiType.Type.DebugResetCard;
			} else if (method_name == "reset_sleeve") {
				this.type = ApiType.Type.DebugResetSleeve;
			} else if (method_name == "release_class_chara") {
				this.type = ApiType.Type.DebugReleaseClassChara;
			} else if (method_name == "add_battle_point") {
				this.type = ApiType.Type.DebugAddBattlePoint;
			}
		}

		/// <summary>
		/// Only one integer argument can be sent; what it means depends on the endpoint chosen in
		/// the constructor.
		/// </summary>
		public void SetParameter (int param_1)
		{
			var param = new DebugTaskParam ();
			param.param_1 = param_1;
			this.Params = param;
		}

		/// <summary>
		/// Returns the base result code on both paths; no response data is read.
		/// </summary>
		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			return result;
		}
	}
}
