using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
	/// <summary>
	/// A leader's emotes: motion, face and voice line played as a step.
	/// </summary>
	public interface IEmotion
	{
		/// <summary>While false, emotes play nothing.</summary>
		bool Enable { get; set; }

		/// <summary>Plays the leader's emote of this kind and holds the step for time seconds.</summary>
		VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float time);

		/// <summary>Plays a motion and face with a voice line and its text.</summary>
		VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string textId);
	}
}
