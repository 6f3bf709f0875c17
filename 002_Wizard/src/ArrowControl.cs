/*
 * Draws an animated curved arrow between two objects by placing effect pieces along a quadratic
 * Bezier curve. Start clones the effect into DivideCnt pieces and hides everything. ShowArrow
 * stores the endpoints and turns on per-frame updates, and HideArrow turns them off. A shared
 * index list rotates once per cycle, so the pieces march along the curve.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArrowControl : MonoBehaviour
{
    [SerializeField]
    private int DivideCnt = 10;
    [SerializeField]
    private GameObject ArrowHead;
    [SerializeField]
    private GameObject ArrowEfc;

    [SerializeField]
    private bool isEvo;

    private IList<GameObject> ArrowEfcList;
    private GameObject FromObj;
    private GameObject ToObj;

    private bool isOn;
    /// <summary>
    /// Counts down from 1 to 0 each cycle, five times faster when isEvo is set. It starts at 0, so
    /// the first update rotates at once.
    /// </summary>
    private float ChangeTime;
    private IList<int> ArrowTarList;

    private void Start ()
    {
        ArrowEfcList = new List<GameObject> ();
        ArrowEfcList.Add (ArrowEfc);
        for(int i = 1;i<DivideCnt; i++)
        {
            var efc = Instantiate (ArrowEfc);
            if (null == efc) continue;
            efc.transform.parent = transform;
            ArrowEfcList.Add (efc);
        }
        ArrowTarList = new List<int> ();
        for(int i = 0;i<DivideCnt; i++)
        {
            ArrowTarList.Add (i);
        }
        HideArrow ();
    }

    private void Update()
    {
        if(isOn)
        {
            SetArrowLine ();
        }
    }

    public void ShowArrow(GameObject fromObj,GameObject toObj)
    {
        FromObj = fromObj;
        ToObj = toObj;
        isOn = true;
        gameObject.SetActive (true);
    }

    public void HideArrow()
    {
        isOn = false;
        for(int i = 0;i<DivideCnt;i++)
        {
            ArrowEfcList[i].SetActive (false);
        }
        gameObject.SetActive (false);
    }

    private void SetArrowLine()
    {
        if (isEvo)
        {
            ChangeTime -= Time.deltaTime*5f;
        } 
        else
        {
            ChangeTime -= Time.deltaTime;
        }
        if(ChangeTime <= 0f)
        {
            ChangeTime = 1f;
            // Rotates the indices left by one. For example, with DivideCnt 10, [0..9] becomes
            // [1..9, 0], so piece 9 now targets sample 0 and is hidden.
            ArrowTarList.Add (ArrowTarList [0]);
            ArrowTarList.RemoveAt (0);
        }
        ArrowHead.transform.position = ToObj.transform.position;

        var fromPoint = FromObj.transform.position;
        Vector3 mid;
        var targetPoint = ToObj.transform.position;
        // The control point sits behind the start by the endpoint distance and is raised by half
        // that distance, since down times -0.5 points up.
        mid = fromPoint + Vector3.back * Vector3.Distance (fromPoint, targetPoint) + Vector3.down * Vector3.Distance (fromPoint, targetPoint) * -0.5f;
        Vector3[] dvArray = new Vector3[DivideCnt];
        dvArray = MotionUtils.GetBezierQuad (fromPoint, mid, targetPoint, DivideCnt);

        float dis;
        for(int i = 0;i<dvArray.Length; i++)
        {
            dis = 1f - ChangeTime;
            if(ArrowTarList[i] != 0)
            {
                ArrowEfcList [i].SetActive (true);
                // Moves piece i from sample k-1 toward sample k as dis grows from 0 to 1 during
                // the cycle.
                ArrowEfcList [i].transform.position = (dvArray [ArrowTarList [i]] - dvArray [ArrowTarList [i] - 1]) * dis + dvArray [ArrowTarList [i] - 1];
            }
            else
            {
                ArrowEfcList [i].SetActive (false);
                ArrowEfcList [i].transform.position = dvArray [0];
            }
        }
    }
}
