using UnityEngine;

/// <summary>
/// One side's log at the edge of the battle screen: the lines of what that side's cards did.
/// </summary>
public class SideLogControl : MonoBehaviour
{
	/// <summary>
	/// Removes every line shown.
	/// </summary>
	public void RemoveAllLog()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}
}
