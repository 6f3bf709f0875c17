/*
 * Plays a card voice: the cue name gets the prefix "vo_", any voice already playing on the view is
 * stopped first, and the step ends within Play.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class PlayCRISoundVfx : VfxBase
	{
		private readonly IBattleCardView m_view;
		private readonly string m_cueName;

		public PlayCRISoundVfx(IBattleCardView view, string cueName)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}

			m_view = view;
			m_cueName = "vo_" + cueName;
		}

		public override void Play()
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}

			base.Play();

			m_view.StopVoice();
			m_view.PlayVoice(m_cueName);

			IsEnd = true;
		}
	}
}
