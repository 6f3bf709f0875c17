using UnityEngine;

/// <summary>
/// Finds the battle card a card object of the battle scene shows.
/// </summary>
public static class BattleCardGameObjectExtension
{
	public static BattleCardBase GetBattleCard(this GameObject gameObject)
	{
		var battleMgr = BattleMgrBase.GetIns();
		if (battleMgr == null || gameObject == null)
		{
			return null;
		}
		var card = battleMgr.GetBattleCardFromObject(gameObject);
		if (card == null && gameObject.transform.parent != null)
		{
			card = battleMgr.GetBattleCardFromObject(gameObject.transform.parent.gameObject);
		}
		return card;
	}
}
