using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The summoned card appears in its slot on the field with its field look and numbers, plays
	/// its summon effect (and, for the first token of a summon, its voice), and shows its icons.
	/// </summary>
	public class SummonCardInPlayVfx : SequentialVfxPlayer
	{
		public SummonCardInPlayVfx(BattleCardBase pickCard, bool playVoice, Resource.IBattleResourceMgr resourceMgr, VfxBase summonEffect = null)
		{
			var view = pickCard.BattleCardView;
			Register(InstantVfx.Create(() =>
			{
				var inPlayView = pickCard.SelfBattlePlayer.BattleView.InPlayView;
				view.isHiddenFromInPlayView = false;
				if (view.GameObject == null)
				{
					return;
				}
				view.Transform.localPosition = inPlayView.GetPositionInView(view, false);
				view.Transform.localRotation = Quaternion.identity;
				view.Transform.localScale = Vector3.one;
				view.GameObject.SetActive(true);
				if (view.CardTemplate != null)
				{
					if (view.CardTemplate.CardNormalTemp != null)
					{
						view.CardTemplate.CardNormalTemp.gameObject.SetActive(false);
					}
					if (view.CardTemplate.FieldNormalMeshTemp != null)
					{
						view.CardTemplate.FieldNormalMeshTemp.gameObject.SetActive(true);
					}
				}
				view.UpdateParameterView(pickCard.Atk, pickCard.Life, pickCard.Cost, pickCard.GetName(), true, BattleMgrBase.GetIns().IsRecovery && view.HandParam != null);
			}));

			if (summonEffect != null)
			{
				Register(summonEffect);
			}

			if (playVoice && !BattleMgrBase.GetIns().IsRecovery)
			{
				var voice = view.VoiceInfo == null ? null : view.VoiceInfo.GetSummonTokenVoice().Voice;
				if (!string.IsNullOrEmpty(voice))
				{
					Register(new WaitLoadVoiceResourceVfx(view, view.VoiceInfo.VoiceId));
					Register(new PlayCRISoundVfx(view, voice));
				}
			}

			Register(view.ShowBattleCardIcon());
		}
	}
}
