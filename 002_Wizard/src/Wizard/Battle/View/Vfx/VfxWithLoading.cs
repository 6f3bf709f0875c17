/*
 * Wraps a loading step and a factory. Play starts loading, and each Update advances loading until
 * it ends. The factory is then called once, and the step it returns is played and updated until it
 * ends. Because the main step is only built after loading, its factory runs once the loading step
 * has finished.
 */
using System;
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Plays a loading step first; once it ends, builds the main step through the factory and
	/// plays it.
	/// </summary>
	public class VfxWithLoading : VfxBase
	{
		private readonly VfxBase _loadingVfx;
		private readonly Func<VfxBase> _getMainVfx;
		private VfxBase _mainVfx;

		public VfxWithLoading(VfxBase loadingVfx, Func<VfxBase> getMainVfx)
		{
			// A null loading step becomes the empty step; a null factory or a null result gives an
			// empty main step.
			_loadingVfx = loadingVfx ?? NullVfx.GetInstance();
			_getMainVfx = getMainVfx;
		}

		public override bool IsEnd
		{
			// The step ends only through its main step; writes through the setter are ignored.
			get { return _mainVfx != null && _mainVfx.IsEnd; }
			protected set { }
		}

		public override void Play()
		{
			base.Play();
			_loadingVfx.Play();
			// If loading has already ended, the main step starts during Play instead of waiting
			// for the first Update.
			StartMainIfLoaded();
		}

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);
			if (!IsPlayed)
			{
				return;
			}
			if (_mainVfx == null)
			{
				if (!_loadingVfx.IsEnd)
				{
					_loadingVfx.Update(dt, effectVfxList);
				}
				StartMainIfLoaded();
			}
			if (_mainVfx != null && !_mainVfx.IsEnd)
			{
				_mainVfx.Update(dt, effectVfxList);
			}
			if (_mainVfx != null && _mainVfx.IsEnd)
			{
				// This runs on every Update once the main step has ended.
				VfxMgr.CheckAndAddEffectVfxList(_mainVfx, effectVfxList);
			}
		}

		private void StartMainIfLoaded()
		{
			if (_mainVfx != null || !_loadingVfx.IsEnd)
			{
				return;
			}
			_mainVfx = (_getMainVfx == null ? null : _getMainVfx()) ?? NullVfx.GetInstance();
			_mainVfx.Play();
		}
	}
}
