using LitJson;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The opponent's side of a recorded board.
	/// </summary>
	public class BattleConditionEnemyInfo : BattleConditionPlayerInfo
	{
		public BattleConditionEnemyInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
			: base(jsonData, useDefaultInPlayCardValue)
		{
		}
	}
}
