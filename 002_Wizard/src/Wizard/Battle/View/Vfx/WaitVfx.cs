using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Waits the given number of seconds of update time after it is played; the time of the frame
	/// it starts in does not count.
	/// </summary>
	public class WaitVfx : VfxBase
	{
		private readonly float _seconds;
		private float _elapsed;
		private bool _isFirstUpdate;

		private WaitVfx(float seconds)
		{
			_seconds = seconds;
		}

		public override void Play()
		{
			base.Play();
			_elapsed = 0f;
			_isFirstUpdate = true;
			IsEnd = _seconds <= 0f;
		}

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);
			if (IsEnd || !IsPlayed)
			{
				return;
			}
			if (_isFirstUpdate)
			{
				_isFirstUpdate = false;
				return;
			}
			_elapsed += dt;
			if (_elapsed >= _seconds)
			{
				IsEnd = true;
			}
		}

		public static WaitVfx Create(float seconds)
		{
			return new WaitVfx(seconds);
		}
	}
}
