/*
 * On Awake, logs every key of the string-to-Material effect table assigned in the inspector.
 */
using UnityEngine;

public class SerializableTable : MonoBehaviour
{
    public EffectTable EffectDict;

    void Awake()
    {
        foreach(var effect in EffectDict.GetTable())
        {
            Debug.Log(effect.Key);
        }
    }
}
