/*
 * Groups effects that run side by side. Play starts every registered child at once. Update
 * advances only the unfinished children and passes finished ones to
 * VfxMgr.CheckAndAddEffectVfxList. The group counts as ended once all children have ended, and
 * with no children that is true at once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
	public class ParallelVfxPlayer : VfxBase
	{
		private readonly List<VfxBase> _vfxList = new List<VfxBase>();
		protected ParallelVfxPlayer()
		{
		}

		protected ParallelVfxPlayer(IEnumerable<VfxBase> vfxCollection)
		{
			foreach (var vfx in vfxCollection)
			{
				Register(vfx);
			}
		}

		protected ParallelVfxPlayer(params VfxBase[] vfxCollection)
		{
			foreach (var vfx in vfxCollection)
			{
				Register(vfx);
			}
		}

		public override bool IsEnd { get { return _vfxList.All(v => v.IsEnd); } }

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);

			foreach (var vfx in _vfxList)
			{
				if (vfx.IsEnd)
					VfxMgr.CheckAndAddEffectVfxList(vfx, effectVfxList);
				else
					vfx.Update(dt, effectVfxList);
			}
		}

		public override void Play()
		{
			base.Play();

			foreach (var vfx in _vfxList)
			{
				vfx.Play();
			}
		}

		// Parallelは、パラレルに実行したいものをまとめるのに使う。
		public void Register<T>(T vfx) where T : VfxBase
		{
			// Null is ignored, so callers may pass the result of a builder that produced nothing.
			if (vfx == null)
				return;

			_vfxList.Add(vfx);
		}

		public override VfxBase Cancel()
		{
			for (var i = 0; i < _vfxList.Count; ++i)
			{
				// Each slot is replaced by whatever its child's Cancel returns, so a child may
				// swap itself for another effect.
				_vfxList[i] = _vfxList[i].Cancel();
			}

			return this;
		}

		public override bool IsVfxNonEmpty()
		{
			foreach (var it in _vfxList)
			{
				if (it.IsVfxNonEmpty())
				{
					return true;
				}
			}

			return false;
		}

		public static ParallelVfxPlayer Create(IEnumerable<VfxBase> vfxCollection)
		{
			return new ParallelVfxPlayer(vfxCollection);
		}

		public static ParallelVfxPlayer Create(params VfxBase[] vfxCollection)
		{
			return new ParallelVfxPlayer(vfxCollection);
		}
	}
}
