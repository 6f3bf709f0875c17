/*
 * Toggles one side's official-user icon; BattleMenuMgr calls this once for the player and once for
 * the opponent.
 */
using UnityEngine;

namespace Wizard
{
public class BattleMenuUserPanel : MonoBehaviour
{
	#region Editor property
	[SerializeField] private UISprite _officialUserIconSprite;
	#endregion


	/// <summary>
	/// 公式アイコンのActive
	/// </summary>
	public void SetActiveOfficialUserIconSprite(bool isActive)
	{
		_officialUserIconSprite.gameObject.SetActive(isActive);
	}

}
}
