/*
 * Holds arrays of Animation and SkinnedMeshRenderer references next to two string arrays, all
 * serialized by Unity. Nothing here checks that the arrays match in length.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// シリアライズされたデータを格納するクラス
/// EffectMgrで入力する
/// AnimationとSkinnedMeshRendererをシリアライズした
/// </summary>
public class SerializeEffectObject : MonoBehaviour {

    [SerializeField]
    public Animation[] SerializeAnims;

    [SerializeField]
    public string[] SerializeAnimStr;

    [SerializeField]
    public SkinnedMeshRenderer[] SerializeRenderer;

    [SerializeField]
    public string[] SerializeRendererStr;
}
