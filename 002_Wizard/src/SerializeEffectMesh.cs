using UnityEngine;

/// <summary>
/// シリアライズされたMeshを格納するクラス
/// EffectMgrで格納
/// </summary>
public class SerializeEffectMesh : MonoBehaviour {    

    /// <summary>
    /// Holds meshes serialized with this object; EffectMgr fills it.
    /// </summary>
    [SerializeField]
    public Mesh[] SerializeMeshs;
}
