using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
	/// <summary>
	/// The leader's figure on the field: its motions, face, voice and the messages it shows.
	/// </summary>
	public interface IClassCharacter
	{
		GameObject GameObject { get; }

		VfxBase CreateLoadResouceVfx();

		void PlayMotion(ClassCharaPrm.MotionType motionType);

		void ChangeFace(ClassCharaPrm.FaceType faceType);

		void SetAnimationEnable(bool enable);

		VfxBase CreateLoadVoiceResource(string voiceId);

		VfxBase PlayVoice(string voiceId, bool forcePlay = false);

		VfxBase ShowVoiceMessage(string text);

		VfxBase HideVoiceMessage();
	}
}
