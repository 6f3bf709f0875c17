/*
 * Runs callbacks once a resource path has finished loading, and starts at most one load per path
 * at a time. Callbacks added while a load is pending join that path's list. Callbacks for a path
 * that has already loaded run at once. Loaded paths are remembered until UnloadAll releases them
 * as one group, which OnDestroy also does.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;
using System;

public class ResourceHandler : MonoBehaviour
{
    Dictionary<string, List<Action>> _onLoad;
    HashSet<string>                  _loaded;

    public ResourceHandler()
    {
        this._loaded = new HashSet<string>();
        this._onLoad = new Dictionary<string, List<Action>>();
    }

    // NOTE::ロード完了か未ロードの場合はコールバックを呼ぶ
    public void Add(string path, Action action)
    {
        if(this._loaded.Contains(path))
        {
            action();
            return;
        }
        else if(this._onLoad.ContainsKey(path))
        {
            this._onLoad[path].Add(action);
            return;
        }
        else
        {
            this._onLoad[path] = new List<Action>();
            this._onLoad[path].Add(action);
        }

        StartCoroutine(
            Toolbox.ResourcesManager.LoadAssetAsync(path,
                () =>
                {
                    // Count is read again on each pass, so a callback that calls Add for the same
                    // path during this loop is appended to this list and still runs; the path only
                    // counts as loaded after the loop.
                    for(int i=0; i<this._onLoad[path].Count; i++)
                    {
                        this._onLoad[path][i]();
                    }
                    this._onLoad.Remove(path);
                    this._loaded.Add(path);
                }
            )
        );
    }

    public void UnloadAll()
    {
        // Passes a copy of the set, so the Clear below does not empty the list handed to the
        // resources manager.
        Toolbox.ResourcesManager.RemoveAssetGroup(new List<string>(this._loaded));
        this._loaded.Clear();
    }

    public void OnDestroy()
    {
        this.UnloadAll();
    }
}
