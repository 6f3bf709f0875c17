using System;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Runs one action when played and ends at once.
	/// </summary>
	public class InstantVfx : VfxBase
	{
		private readonly Action _action;

		protected InstantVfx(Action action)
		{
			_action = action;
		}

		public override void Play()
		{
			base.Play();
			if (_action != null)
			{
				_action();
			}
			IsEnd = true;
		}

		public static InstantVfx Create(Action action)
		{
			return new InstantVfx(action);
		}
	}
}
