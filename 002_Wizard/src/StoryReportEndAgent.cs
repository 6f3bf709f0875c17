/*
 * Completion flag for a story report; Finished sets it and nothing clears it.
 */
using UnityEngine;

public class StoryReportEndAgent : MonoBehaviour
{
	public bool IsEnd { get; private set; }

	public void Finished()
	{
		IsEnd = true;
	}
}
