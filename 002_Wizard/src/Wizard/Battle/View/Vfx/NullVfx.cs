using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The shared step that does nothing and is always ended: an instant step with no action.
	/// </summary>
	public class NullVfx : InstantVfx
	{
		private static readonly NullVfx _instance = new NullVfx();

		private NullVfx() : base(null)
		{
		}

		public override bool IsEnd
		{
			get { return true; }
			protected set { }
		}

		public override void Play()
		{
		}

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
		}

		public override bool IsVfxNonEmpty()
		{
			return false;
		}

		public static NullVfx GetInstance()
		{
			return _instance;
		}
	}
}
