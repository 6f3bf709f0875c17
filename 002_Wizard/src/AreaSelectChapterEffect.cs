/*
 * Loads, instantiates and plays one particle effect per distinct chapter effect path, and tracks
 * at most one as playing. LoadEffect registers each new non-empty path with a null placeholder and
 * loads the paths as a group. It then instantiates each one under the effect parent, hides it, and
 * passes the new objects to SetUIParticleShader, whose callback makes GetLoadEnd true. PlayEffect
 * and StopEffect look instances up by path. Term destroys the instances, and UnLoadEffect releases
 * the asset group.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaSelectChapterEffect
{
    /// <summary> 演出エフェクトのスケール値 </summary>
    private static readonly Vector3 EFFECT_SCALE = new Vector3(320f, 320f, 320f);

    private AreaSelectUI _areaSelectUI;
    private Transform _effectParent;

    private List<string> _loadedResources = new List<string>();
    private bool _isLoadEnd = true;
    /// <summary>
    /// Keyed by effect path. A null value means the path is registered but either not yet
    /// instantiated or its asset did not load.
    /// </summary>
    private Dictionary<string, ParticleSystem> _effectList = new Dictionary<string, ParticleSystem>();
    private string _playingEffect = string.Empty;

    public bool GetLoadEnd()
    {
        return _isLoadEnd;
    }

    public void Init(AreaSelectUI areaselectUI, Transform effectParent)
    {
        _areaSelectUI = areaselectUI;
        _effectParent = effectParent;
        _playingEffect = string.Empty;
    }

    public void Term()
    {
        foreach (KeyValuePair<string, ParticleSystem> KVP in _effectList)
        {
            ParticleSystem particle = KVP.Value;
            if (null == particle) { continue; }
            Object.Destroy(particle.gameObject);
        }

        _effectList.Clear();
        _playingEffect = string.Empty;
    }

    public void LoadEffect(List<AreaSelectUI.ChapterData> chapterDataList)
    {
        _isLoadEnd = false;
        
        string path = string.Empty;
        for( int i = 0, num = chapterDataList.Count; i < num; i ++ )
        {
            path = chapterDataList[i].ChapterEffectPath;
            if(string.IsNullOrEmpty(path)){ continue; }

            // A path shared by several chapters, or kept from an earlier call, is registered and
            // queued only once.
            if( _effectList.ContainsKey( path ) ){ continue; }

            _effectList.Add( path, null );

            _loadedResources.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( path, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false ) );
        }

        _areaSelectUI.StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadedResources, ()=>{
            
            List<GameObject> particleShaderTargetObjList = new List<GameObject>(_effectList.Count);

            for( int i = 0, num = chapterDataList.Count; i < num; i ++ )
            {
                path = chapterDataList[i].ChapterEffectPath;
                if(string.IsNullOrEmpty(path)){ continue; }
                
                // Paths instantiated earlier are skipped, so repeated loads make no second copy. A
                // path whose object failed to load stays null and is tried again on a later call.
                if( null != _effectList[path] ){ continue; }
                
                GameObject objEffect = Cute.Toolbox.ResourcesManager.LoadObject( Cute.Toolbox.ResourcesManager.GetAssetTypePath( path, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true ), true, false ) as GameObject;
                if(null == objEffect){ continue; }

                _effectList[path] = GameObject.Instantiate( objEffect ).GetComponent<ParticleSystem>();
                _effectList[path].transform.parent = _effectParent;
                _effectList[path].transform.localPosition = Vector3.zero;
                _effectList[path].transform.localScale = EFFECT_SCALE;
                // Instances start hidden, and PlayEffect activates them.
                _effectList[path].gameObject.SetActive(false);
                
                particleShaderTargetObjList.Add( _effectList[path].gameObject );
            }

            GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(particleShaderTargetObjList, ()=>{
                _isLoadEnd = true;
            }, false, false);

        }, true ) );
    }

    public void UnLoadEffect()
    {
        // Effect リソースの解放
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResources);
        _loadedResources.Clear();
    }

    public void PlayEffect( string path, Vector3 pos )
    {
        if(string.IsNullOrEmpty(path))
        {
            return;
        }

        // Asking again for the effect already playing does nothing, so it is neither restarted nor
        // moved. Playing a different path does not stop the current one here.
        if( _playingEffect == path ){ return; }

        if( false == _effectList.ContainsKey(path) ){ return; }
        if( null == _effectList[path]){ return; }

        _effectList[path].gameObject.SetActive(true);

        _effectList[path].Play();

        // Sets the world position, independent of the effect parent's placement.
        _effectList[path].transform.position = pos;

        _playingEffect = path;
    }

    public void StopEffect()
    {
        // With nothing playing, _playingEffect is empty and not a key, so the method returns
        // early. Stop halts the system but leaves its object active.
        if( false == _effectList.ContainsKey(_playingEffect) ){ return; }
        if( null == _effectList[_playingEffect]){ return; }

        _effectList[_playingEffect].Stop();

        _playingEffect = string.Empty;
    }

    public string GetPlayingEffect()
    {
        return _playingEffect;
    }
}
