using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The event board of one side of a single deck room (a prefab part the room screen holds for
	/// the player and the opponent).
	/// </summary>
	public class RoomEvent : MonoBehaviour
	{
	}
}
