/*
 * Creates the NicoNico prefab from Resources once per run and keeps it across scene loads. It then
 * raises the static flag that lets VideoHostingImplNicoNico subscribe to the new object.
 */
using System;

using UnityEngine;

public class VideoHostingInitializer : MonoBehaviour
{
    private static GameObject _obj = null;

    private void Start()
    {
        // _obj is static, so an initializer in any later scene sees the existing object and skips
        // creating a second one.
        if (null != _obj) {
            return;
        }
        UnityEngine.Object prefab = Resources.Load("Prefab/VideoHosting/NicoNico");
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
        obj.name = "NicoNico";
        _obj = obj;
        VideoHostingImplNicoNico._isNicoNicoInstantiated = true;
        DontDestroyOnLoad(obj);
    }
}
