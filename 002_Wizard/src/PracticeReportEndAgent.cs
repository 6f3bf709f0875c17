/*
 * Holds a one-way finished flag that Finished sets and nothing resets.
 */
using UnityEngine;

public class PracticeReportEndAgent : MonoBehaviour
{
	public bool IsEnd { get; private set; }

	public void Finished()
	{
		IsEnd = true;
	}
}
