/*
 * Holds a one-way completion flag that Finished sets and IsEnd reports.
 */
using UnityEngine;

public class TutorialReportEndAgent : MonoBehaviour
{
    public bool IsEnd
    {
        get;
        private set;
    }

    public void Finished()
    {
        IsEnd = true;
    }
}
