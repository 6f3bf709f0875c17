using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Runs the battle's visual steps. Sequential steps play one at a time in the order they were
	/// registered; immediate steps start on the next update and run alongside them. Ended steps
	/// that leave an effect on screen are kept until the effect reports its end.
	/// </summary>
	public class VfxMgr
	{
		private readonly List<VfxBase> _sequentialVfxList = new List<VfxBase>();
		private readonly List<VfxBase> _immediateVfxList = new List<VfxBase>();
		private readonly List<VfxBase> _pendingImmediateVfxList = new List<VfxBase>();
		private readonly List<IEffectVfx> _effectVfxList = new List<IEffectVfx>();
		private bool _isCurrentPlayed;

		public VfxMgr()
		{
		}

		/// <summary>True when no sequential step is waiting or running.</summary>
		public bool IsEnd { get { return _sequentialVfxList.Count == 0; } }

		public virtual void RegisterSequentialVfx<T>(T vfx) where T : VfxBase
		{
			if (vfx == null)
			{
				return;
			}
			_sequentialVfxList.Add(vfx);
		}

		public virtual void RegisterImmediateVfx<T>(T vfx) where T : VfxBase
		{
			if (vfx == null)
			{
				return;
			}
			_pendingImmediateVfxList.Add(vfx);
		}

		public void Update(float dt)
		{
			UpdateImmediate(dt);
			UpdateSequential(dt);
			UpdateEffects();
		}

		private void UpdateImmediate(float dt)
		{
			if (_pendingImmediateVfxList.Count > 0)
			{
				var started = _pendingImmediateVfxList.ToArray();
				_pendingImmediateVfxList.Clear();
				foreach (var vfx in started)
				{
					vfx.Play();
					_immediateVfxList.Add(vfx);
				}
			}

			for (var i = 0; i < _immediateVfxList.Count; ++i)
			{
				var vfx = _immediateVfxList[i];
				if (!vfx.IsEnd)
				{
					vfx.Update(dt, _effectVfxList);
				}
			}

			for (var i = _immediateVfxList.Count - 1; i >= 0; --i)
			{
				var vfx = _immediateVfxList[i];
				if (vfx.IsEnd)
				{
					CheckAndAddEffectVfxList(vfx, _effectVfxList);
					_immediateVfxList.RemoveAt(i);
				}
			}
		}

		private void UpdateSequential(float dt)
		{
			while (_sequentialVfxList.Count > 0)
			{
				var vfx = _sequentialVfxList[0];
				if (!_isCurrentPlayed)
				{
					_isCurrentPlayed = true;
					vfx.Play();
				}
				if (!vfx.IsEnd)
				{
					vfx.Update(dt, _effectVfxList);
				}
				if (!vfx.IsEnd)
				{
					return;
				}
				CheckAndAddEffectVfxList(vfx, _effectVfxList);
				_sequentialVfxList.RemoveAt(0);
				_isCurrentPlayed = false;
			}
		}

		private void UpdateEffects()
		{
			for (var i = _effectVfxList.Count - 1; i >= 0; --i)
			{
				var effect = _effectVfxList[i];
				if (!effect.IsEffectEnd)
				{
					effect.RemoveCheck();
				}
				if (effect.IsEffectEnd)
				{
					_effectVfxList.Remove(effect);
				}
			}
		}

		/// <summary>
		/// Keeps an ended step that leaves an effect on screen, once, so the manager can remove the
		/// effect when it ends.
		/// </summary>
		public static void CheckAndAddEffectVfxList(VfxBase vfx, List<IEffectVfx> effectVfxList)
		{
			var effectVfx = vfx as IEffectVfx;
			if (effectVfx == null || effectVfxList == null || effectVfx.IsEffectEnd || effectVfxList.Contains(effectVfx))
			{
				return;
			}
			effectVfxList.Add(effectVfx);
		}
	}
}
