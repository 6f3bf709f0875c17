/*
 * Manages a draggable background built from a grid of textures, plus a particle effect, and gives
 * the background inertia when dragged. Init hooks the drag collider's listener to OnDragBG and
 * turns dragging off. LoadBG starts the asynchronous texture load and the particle shader setup,
 * and GetLoadEnd is true only after both completion callbacks have run. OnDragBG stores a delta
 * that grows from zero to the full drag delta as drag time builds up. UpdateBGDrag, run every
 * frame, shrinks that delta and moves the root, clamping it so the view stays inside the
 * background. SaveBGEffectDefault must run before ScaleParticle.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AreaSelectBG
{
    // 背景テクスチャ 1枚のサイズ --
    private const float BGTEXTURE_WIDTH = 1024f;
    private const float BGTEXTURE_HEIGHT = 1024f;
    // 背景テクスチャ（テクスチャ数はcsv上の設定と同じである必要がある）--
    private const int BGTEXTURE_NUM_X = 4;
    private const int BGTEXTURE_NUM_Y = 3;
    // 背景テクスチャ 判定範囲 --
    private const float BGTEXTURE_WIDTH_HALF_LEFT   = 1024f * 2;
    private const float BGTEXTURE_WIDTH_HALF_RIGHT  = 1024f * 2.5f;
    private const float BGTEXTURE_HEIGHT_HALF_UP    = 1024f * 1.5f;
    private const float BGTEXTURE_HEIGHT_HALF_BOTTOM = 1024f * 1.5f;

    // 背景テクスチャ 減速値 --
    private const float BGTEXTURE_DRAG_MARGIN       = 5f;
    /// <summary>
    /// Each update multiplies the drag delta by 0.875, so a delta of 40 becomes 35 and then about
    /// 30.6. The margin of 5 pulls every drag limit inward.
    /// </summary>
    private const float BGTEXTURE_DRAG_DECELERATION = 0.875f;

    // 背景矢印表示アニメ速度
    private const float BGTEXTURE_DRAGARROW_ANIM_SPEED = 1.0f;

    // 最大ドラッグ速度と判定秒に到達するまでの標準秒数.
    private const float BGDRAG_SEC_MAXSPEED = 0.25f;
    /// <summary>
    /// Each drag event restarts a 0.5-second countdown. If no drag arrives before it runs out,
    /// UpdateBGDrag clears the ramp time, so the next drag starts slow again.
    /// </summary>
    private const float BGDRAG_SEC_RESETUPTOTIME_MAX = 0.5f;

    // =========================================================================

    private AreaSelectUI _areaSelectUI;
    private Camera _cameraUI;

    // =========================================================================

    [SerializeField] 
    private GameObject _BGRoot = null;
    [SerializeField] 
    private UITexture[] _BGTexture = null;
    [SerializeField] 
    private ParticleSystem _BGEffect = null;
    [SerializeField] 
    private GameObject _BGDragCollision = null;
    /// <summary>
    /// Movement applied per update. OnDragBG sets it, UpdateBGDrag decays it, and SetBGDragEnable
    /// zeroes it.
    /// </summary>
    private Vector2 _BGDragDelta = Vector2.zero;
    private bool _isBGDragEnable = false;
    private float _BGDragSec = 0f;
    private float _BGDragSecResetUpToTime = 0f;
    private bool _isBGEffectDefaultSaved = false;

    // =========================================================================

    private List<string> _loadedResources = new List<string>();
    /// <summary>
    /// Both flags start true, so GetLoadEnd reports done before LoadBG has run. LoadBG sets each
    /// flag to false and its completion callback sets it back.
    /// </summary>
    private bool _isLoadEndBGTexture = true;
    private bool _isLoadEndParticle = true;
    /// <summary>
    /// Default start size and speed for each ParticleSystem, keyed by instance ID.
    /// SaveBGEffectDefault fills these maps and ScaleParticle reads them.
    /// </summary>
    private Dictionary<int, float> _BGEffectDefaultStartSize  = new Dictionary<int,float>();
    private Dictionary<int, float> _BGEffectDefaultStartSpeed = new Dictionary<int, float>();

    // =========================================================================

    public GameObject GetBGRoot()
    {
        return _BGRoot;
    }

    public bool GetLoadEnd()
    {
        return _isLoadEndBGTexture && _isLoadEndParticle;
    }

    public void SetActiveBGEffect(bool isActive)
    {
        _BGEffect.gameObject.SetActive(isActive);
    }

    public bool IsBGEffectDefaultSaved()
    {
        return _isBGEffectDefaultSaved;
    }

    public bool IsBGDragEnable()
    {
        return _isBGDragEnable;
    }

    // =========================================================================

    public void Init( AreaSelectUI areaSelectUI, Camera cameraUI )
    {
        _areaSelectUI = areaSelectUI;
        _cameraUI = cameraUI;

        // Without a UIEventListener no drag handler is attached, but the collider is still turned
        // off below.
        var listener = _BGDragCollision.GetComponent<UIEventListener>();
        if(null != listener)
        {
            listener.onDrag = OnDragBG;
        }
        SetBGDragEnable(false);
    }

    public void Term()
    {
        // Texture がリソースを１つ見ているため、ここでリソースを解放する
        for( int i = 0, num = _BGTexture.Length; i < num; i ++ )
        {
            _BGTexture[i].mainTexture = null;
        }
    }

    /// <summary>
    /// Builds one path per texture slot, named with a two-digit index starting at 1 (slot 0 gives
    /// bg_story_01), and appends it to _loadedResources. The group is loaded on the UI's coroutine
    /// runner while the effect's shader setup runs in parallel, and each has its own completion
    /// flag.
    /// </summary>
    public void LoadBG()
    {
        _isLoadEndBGTexture = false;

        for( int i = 0 ; i < _BGTexture.Length; i ++ )
        {
            _loadedResources.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath( "bg_story_" + (i + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.Background, false ));
        }

        _areaSelectUI.StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadedResources, _OnLoadEndBG, true ) );

        _isLoadEndParticle = false;
        GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader( _BGEffect.gameObject, ()=>{
            _isLoadEndParticle = true;
        }, false, false);
    }

    /// <summary>
    /// Releases the group loaded by LoadBG and empties the path list, so the next LoadBG starts
    /// from an empty list.
    /// </summary>
    public void UnLoadBG()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResources);
        _loadedResources.Clear();
    }

    /// <summary>
    /// Rebuilds the same paths per slot, passing true as the last argument instead of false, and
    /// assigns each loaded object to its slot. A result that is not a Texture becomes null through
    /// the as cast.
    /// </summary>
    private void _OnLoadEndBG()
    {
        string chapterBGPath = string.Empty;

        for( int i = 0 ; i < _BGTexture.Length; i ++ )
        {
            chapterBGPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( "bg_story_" + (i + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.Background, true );

            _BGTexture[i].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject( chapterBGPath, true, false ) as Texture;
        }

        _isLoadEndBGTexture = true;
    }
    
    /// <summary>
    /// パーティクルのスケール値を反映させる処理.
    /// </summary>
    /// <param name="scale">Scale.</param>
    public void ScaleParticle(float scale)
    {
        ParticleSystem[] ps = _BGEffect.GetComponentsInChildren<ParticleSystem>(true);
        if(null == ps){ return; }

        int psInsId = 0;
        float defaultBGEffectStartSize = 0f;
        float defaultBGEffectStartSpeed =0f;
        // Scales from the saved defaults rather than the current values, so repeated calls do not
        // compound: a default size of 2 at scale 1.5 gives 3 every time. Systems without a saved
        // entry are left unchanged.
        for(int i = 0; i < ps.Length; i++)
        {
            psInsId = ps[i].GetInstanceID();
            if(false == _BGEffectDefaultStartSize.ContainsKey(psInsId)){ continue; }
            if(false == _BGEffectDefaultStartSpeed.ContainsKey(psInsId)){ continue; }
            defaultBGEffectStartSize = _BGEffectDefaultStartSize[psInsId];
            defaultBGEffectStartSpeed = _BGEffectDefaultStartSpeed[psInsId];
            ps[i].startSize  = defaultBGEffectStartSize * scale;
            ps[i].startSpeed = defaultBGEffectStartSpeed * scale;
        }
    }    
    
    /// <summary>
    /// 背景エフェクトのデフォルト値を保存する.
    /// </summary>
    public void SaveBGEffectDefault()
    {
        if(null == _BGEffect){ return; }
        // The true argument includes inactive children, so hidden systems also get defaults saved.
        ParticleSystem[] ps = _BGEffect.GetComponentsInChildren<ParticleSystem>(true);
        if(null == ps){ return; }
        // Clearing first lets a repeated save replace the old defaults instead of failing on
        // duplicate keys.
        _BGEffectDefaultStartSize.Clear();
        _BGEffectDefaultStartSpeed.Clear();

        int psInsId = 0;
        for(int i = 0; i < ps.Length; i++)
        {
            psInsId = ps[i].GetInstanceID();
            _BGEffectDefaultStartSize.Add(psInsId, ps[i].startSize);
            _BGEffectDefaultStartSpeed.Add(psInsId, ps[i].startSpeed);
        }
        _isBGEffectDefaultSaved = true;
    }

    /// <summary>
    /// ドラッグ時に呼ばれるメソッド.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="delta">Delta.</param>
    public void OnDragBG(GameObject obj, Vector2 delta)
    {
        _BGDragSecResetUpToTime = BGDRAG_SEC_RESETUPTOTIME_MAX;
        // Drag time adds up to a cap of 0.25 s, and the delta is scaled by that fraction. A delta
        // of (20,0) about 0.05 s into a drag gives alpha 0.2 and a stored delta of (4,0); from
        // 0.25 s on, the full delta is used.
        _BGDragSec += Time.deltaTime;
        _BGDragSec = Mathf.Min(_BGDragSec, BGDRAG_SEC_MAXSPEED);
        float alpha = Mathf.Clamp(_BGDragSec / BGDRAG_SEC_MAXSPEED, 0.0f, 1.0f);
        _BGDragDelta = Vector2.Lerp(Vector2.zero, delta, alpha);
    }

    /// <summary>
    /// アップデート.
    /// </summary>
    public void UpdateBGDrag()
    {
        // ドラッグが途切れたら、判定秒をリセット.
        if(_BGDragSecResetUpToTime > 0f)
        {
            // The countdown runs only while it is positive; when it passes zero, the ramp time is
            // cleared once.
            _BGDragSecResetUpToTime -= Time.deltaTime;
            if(_BGDragSecResetUpToTime < 0f)
            {
                _BGDragSecResetUpToTime = 0f;
                _BGDragSec = 0f;
            }
        }

        // ドラッグしていないときは処理終了.
        if(Mathf.Approximately(_BGDragDelta.x, 0f) && Mathf.Approximately(_BGDragDelta.y, 0f))
        {
            return;
        }
        // 減速しながら縮む
        _BGDragDelta.x *= BGTEXTURE_DRAG_DECELERATION;
        _BGDragDelta.y *= BGTEXTURE_DRAG_DECELERATION;
        // 移動位置の調整. 
        Vector3 currentLocalScale = _BGRoot.transform.localScale;
        Vector3 nextLocalPosision = _BGRoot.transform.localPosition;
        nextLocalPosision.x += _BGDragDelta.x;
        nextLocalPosision.y += _BGDragDelta.y;
        // 画面幅/2.0f + マージン.
        float camWidthHalf = 320f * 2f;
        float camHeightHalf = 160f * 2f;
        if(null != _cameraUI){ camHeightHalf *= _cameraUI.orthographicSize; }
        // 親のローカル座標.
        Vector3 rootPos = (null != _BGRoot.transform.parent) ? _BGRoot.transform.parent.transform.localPosition : Vector3.zero;
        // 判定をする.
        float left   = BGTEXTURE_WIDTH_HALF_LEFT * currentLocalScale.x;
        float right  = BGTEXTURE_WIDTH_HALF_RIGHT * currentLocalScale.x;
        float up     = BGTEXTURE_HEIGHT_HALF_UP * currentLocalScale.y;
        float bottom = BGTEXTURE_HEIGHT_HALF_BOTTOM * currentLocalScale.y;
        // At scale 1 with no camera and no parent offset: xMin = -2560+640+5 = -1915 and xMax =
        // 2048-640-5 = 1403, while yMin = -1536+320+5 = -1211 and yMax = 1211. The parent's
        // position shifts every limit the other way.
        float xMin = (-right) + camWidthHalf + BGTEXTURE_DRAG_MARGIN - rootPos.x;
        float xMax = (left) - camWidthHalf - BGTEXTURE_DRAG_MARGIN - rootPos.x;
        float yMin = (-up) + camHeightHalf + BGTEXTURE_DRAG_MARGIN - rootPos.y;
        float yMax = (bottom) - camHeightHalf - BGTEXTURE_DRAG_MARGIN - rootPos.y;
        nextLocalPosision.x = Mathf.Clamp(nextLocalPosision.x, xMin, xMax);
        nextLocalPosision.y = Mathf.Clamp(nextLocalPosision.y, yMin, yMax);
        // 反映.
        _BGRoot.transform.localPosition = nextLocalPosision;
    }

    /// <summary>
    /// Turning the collider off stops new drag events, and zeroing the delta stops any remaining
    /// glide on the next update.
    /// </summary>
    public void SetBGDragEnable(bool enable)
    {
        _isBGDragEnable = enable;
        _BGDragCollision.SetActive(enable);
        _BGDragDelta = Vector2.zero;
    }
}
