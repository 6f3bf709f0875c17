/*
 * Each frame, sets this object's world position to whatever GetPosition returns; while no delegate
 * is assigned, the object is left where it is.
 */
using UnityEngine;

using System;
using Tellalin;

/// <summary>
/// ポジションを指定のfuncで更新する
/// </summary>
public class UpdatePositionWithFunc : MonoBehaviour
{
    /// <summary>
    /// 更新毎に呼ぶコールバック設定
    /// </summary>
    public Func<Vector3> GetPosition;

    void Update()
    {
        if (GetPosition != null) {
            transform.position = GetPosition();
        }
    }
}
