using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
	/// <summary>
	/// The player's emotes, chosen from a ring of icon buttons around the leader, and how many
	/// have been sent this turn.
	/// </summary>
	public interface IPlayerEmotion : IEmotion
	{
		/// <summary>The icon buttons; null before they are loaded.</summary>
		IEnumerable<GameObject> IconObjects { get; }

		VfxBase LoadResource();
		VfxBase ShowButtons();
		/// <summary>Hides the buttons, the chosen one last.</summary>
		VfxBase HideButtons(GameObject selectedIconObject);
		VfxBase HideButtons();
		void CancelShowButtons();
		void FocusIcon(GameObject iconObject);
		void UnfocusAllIcons();
		string GetVoiceTextFromIconObject(GameObject iconObject);
		VfxBase PlayEmotionFromIconObject(GameObject iconObject);
		void AddPlayCount();
		void ResetPlayCount();
	}
}
