/*
 * Flag component that stays false until Finished is called, then stays true.
 */
using UnityEngine;

public class RoomMatchReportEndAgent : MonoBehaviour
{
	public bool IsEnd { get; private set; }

	public void Finished()
	{
		IsEnd = true;
	}
}
