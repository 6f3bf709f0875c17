using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Plays its registered children one after another; each starts once the one before it has
	/// ended. Children may still be registered while it plays.
	/// </summary>
	public class SequentialVfxPlayer : VfxBase
	{
		private readonly List<VfxBase> _vfxList = new List<VfxBase>();
		private int _index;
		private bool _isCurrentPlayed;
		private bool _isForcedEnd;

		protected SequentialVfxPlayer()
		{
		}

		protected SequentialVfxPlayer(IEnumerable<VfxBase> vfxCollection)
		{
			foreach (var vfx in vfxCollection)
			{
				Register(vfx);
			}
		}

		/// <summary>
		/// Ends when every child has ended, or when a subclass marks the whole step ended.
		/// </summary>
		public override bool IsEnd
		{
			get { return _isForcedEnd || _index >= _vfxList.Count; }
			protected set { _isForcedEnd = value; }
		}

		public override void Play()
		{
			base.Play();
			if (_index < _vfxList.Count && !_isCurrentPlayed)
			{
				_isCurrentPlayed = true;
				_vfxList[_index].Play();
			}
		}

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);
			if (!IsPlayed)
			{
				return;
			}

			while (!_isForcedEnd && _index < _vfxList.Count)
			{
				var vfx = _vfxList[_index];
				if (!_isCurrentPlayed)
				{
					_isCurrentPlayed = true;
					vfx.Play();
				}
				if (!vfx.IsEnd)
				{
					vfx.Update(dt, effectVfxList);
				}
				if (!vfx.IsEnd)
				{
					return;
				}
				VfxMgr.CheckAndAddEffectVfxList(vfx, effectVfxList);
				++_index;
				_isCurrentPlayed = false;
			}
		}

		// Sequentialは、順番に実行したいものをまとめるのに使う。
		public void Register<T>(T vfx) where T : VfxBase
		{
			// A null is ignored, so callers can pass optional results straight in.
			if (vfx == null)
			{
				return;
			}
			_vfxList.Add(vfx);
		}

		/// <summary>
		/// For an argument of no single type (a conditional between two kinds of vfx).
		/// </summary>
		public void Register(VfxBase vfx)
		{
			Register<VfxBase>(vfx);
		}

		public override VfxBase Cancel()
		{
			for (var i = _index; i < _vfxList.Count; ++i)
			{
				_vfxList[i] = _vfxList[i].Cancel();
			}
			return this;
		}

		public override bool IsVfxNonEmpty()
		{
			for (var i = _index; i < _vfxList.Count; ++i)
			{
				if (_vfxList[i].IsVfxNonEmpty())
				{
					return true;
				}
			}
			return false;
		}

		public static SequentialVfxPlayer Create(IEnumerable<VfxBase> vfxCollection)
		{
			return new SequentialVfxPlayer(vfxCollection);
		}

		public static SequentialVfxPlayer Create(params VfxBase[] vfxCollection)
		{
			return new SequentialVfxPlayer(vfxCollection);
		}
	}
}
