using UnityEngine;

/// <summary>
/// The shader quality component of the scene's "_ShaderLevelMgr" object.
/// </summary>
public class ShaderLevelMgr : MonoBehaviour
{
}
