using UnityEngine;

/// <summary>
/// EffectMgrのインデックスをいれるクラス
/// </summary>
public class EffectIdx: MonoBehaviour {
}
