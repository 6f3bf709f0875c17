/*
 * The view members that battle logic and effect steps use for a card: read-only card and player
 * info, the Unity objects and transforms to move, and voice playback. IsNullView tells an empty
 * view apart, and LoadResource returns a step that loads the card's assets.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// What the battle and its effects see of a card's view.
	/// </summary>
	public interface IBattleCardView
	{
		IReadOnlyBattleCardInfo CardInfo { get; }
		BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; }
		IReadOnlyVoiceInfo VoiceInfo { get; }
		GameObject GameObject { get; }
		GameObject CardWrapObject { get; }
		Transform Transform { get; }
		CardTemplate CardTemplate { get; }
		bool IsNullView { get; }
		float OriginalRootYPosition { get; }
		BattleCamera m_BattleCamera { get; }
		HandParameter HandParam { get; }

		VfxBase LoadResource();
		GameObject GetCardMeshGameObject();
		void SetVoiceFileCueName(string cueName);
		void PlayVoice(string voiceName);
		void StopVoice();
		void HideHandCardInfo();
	}
}
