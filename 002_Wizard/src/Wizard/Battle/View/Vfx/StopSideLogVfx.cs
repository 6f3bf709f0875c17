using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Takes the card's line out of its owner's side log. Ends at once.
	/// </summary>
	public class StopSideLogVfx : VfxBase
	{
		private readonly BattleCardBase _card;

		public StopSideLogVfx(BattleCardBase card)
		{
			_card = card;
		}

		public override void Play()
		{
			base.Play();
			var control = _card == null ? null : ShowSideLogVfx.GetSideLogControl(_card);
			if (control != null)
			{
				var line = control.transform.FindChild(ShowSideLogVfx.GetLineName(_card));
				if (line != null)
				{
					Object.Destroy(line.gameObject);
				}
			}
			IsEnd = true;
		}
	}
}
