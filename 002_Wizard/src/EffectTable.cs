/*
 * Closed, non-generic subclasses of the generic table and pair types, binding string keys to
 * Material values.
 */
using UnityEngine;
using Serialize;

[System.Serializable]
public class EffectTable : TableBase<string, Material, EffectPair>
{
}

[System.Serializable]
public class EffectPair : KeyAndValue<string, Material>
{
    public EffectPair(string key, Material mat) : base(key, mat){}
}
