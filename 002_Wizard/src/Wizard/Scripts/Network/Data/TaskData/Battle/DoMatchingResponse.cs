/*
 * Reads battle_state and matching_state from a matching response into ints; the parameterless
 * constructor leaves both at zero.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Battle
{
	public class DoMatchingResponse
	{
		/// <summary>
		/// バトルの状態
		/// </summary>
		public int battleState;
		/// <summary>
		/// マッチングの状態
		/// </summary>
		public int matchingState;
		public DoMatchingResponse()
		{
		}

		public DoMatchingResponse(JsonData data)
		{
			battleState = data["battle_state"].ToInt();
			matchingState = data["matching_state"].ToInt();
		}
	}
}
