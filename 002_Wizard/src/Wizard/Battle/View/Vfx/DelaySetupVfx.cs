/*
 * Defers building a VFX until Play is called, by running a stored factory then and forwarding
 * Update to the result. The inner VFX is built from game state at play time rather than at queue
 * time.
 */
using Cute;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 後からセットアップVFX
    /// 再生開始時にVFXを生成して再生します。
    /// </summary>
    public class DelaySetupVfx : VfxBase
    {
    	public override bool IsEnd
    	{
    		get
    		{
    			// Reports unfinished until Play has created the inner VFX, then mirrors its IsEnd.
    			return _vfx == null ? false : _vfx.IsEnd;
    		}
    	}
    	
    	private readonly Func<VfxBase> _createVfx;
    	
    	private VfxBase _vfx;
    
    	//コンストラクタ
    	public DelaySetupVfx(Func<VfxBase> createVfx)
    	{
    		_createVfx = createVfx;
		}
    
    	/// <summary>
    	/// <see cref="VfxBase.Update"/>
    	/// </summary>
    	public override void Update(float dt, List<IEffectVfx> effectVfxList)
    	{
    		base.Update(dt, effectVfxList);
    		
    		if(_vfx == null)
    		{
    			return;
    		}
    		
    		// Update is forwarded only once Play has created the inner VFX.
    		_vfx.Update(dt, effectVfxList);
    	}
    	
    	/// <summary>
    	/// <see cref="VfxBase.Play"/>
    	/// </summary>
    	public override void Play()
    	{
    		base.Play();
    	
    		// The factory runs on every Play call, so a second Play replaces the inner VFX with a
    		// fresh one.
    		_vfx = _createVfx();
    		_vfx.Play();
    	}
    }
}
