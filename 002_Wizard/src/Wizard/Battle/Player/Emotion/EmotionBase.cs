using System;
using System.Collections.Generic;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
	/// <summary>
	/// A leader's emotes: the leader's figure makes the motion and face, speaks the emote's voice
	/// line and shows its text for a while. The lines come from the leader's emotion master.
	/// </summary>
	public class EmotionBase : IEmotion
	{
		protected readonly IClassBattleCardView _classCardView;
		private readonly Func<Dictionary<ClassCharaPrm.EmotionType, global::Emotion>> _getEmotionData;

		public EmotionBase(IClassBattleCardView classCardView, Func<Dictionary<ClassCharaPrm.EmotionType, global::Emotion>> getEmotionData)
		{
			_classCardView = classCardView;
			_getEmotionData = getEmotionData;
			Enable = true;
		}

		public bool Enable { get; set; }

		/// <summary>The leader's line for the emote, or null when the master has none.</summary>
		public global::Emotion GetEmotionData(ClassCharaPrm.EmotionType emotionType)
		{
			var data = _getEmotionData == null ? null : _getEmotionData();
			global::Emotion emotion;
			return data != null && data.TryGetValue(emotionType, out emotion) ? emotion : null;
		}

		public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float time)
		{
			var emotion = GetEmotionData(emotionType);
			if (!Enable || emotion == null)
			{
				return WaitVfx.Create(time);
			}
			var face = emotionType == ClassCharaPrm.EmotionType.DAMAGE_S_1 || emotionType == ClassCharaPrm.EmotionType.DAMAGE_L_1
				|| emotionType == ClassCharaPrm.EmotionType.DESTROY || emotionType == ClassCharaPrm.EmotionType.RETIRE
				? ClassCharaPrm.FaceType.skin_02 : ClassCharaPrm.FaceType.skin_01;
			return CreateEmotionVfx(ClassCharaPrm.MotionType.idle, face, emotion.voice_id, emotion.text, time);
		}

		public VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string textId)
		{
			if (!Enable)
			{
				return NullVfx.GetInstance();
			}
			var text = string.IsNullOrEmpty(textId) ? string.Empty : Data.SystemText.Get(textId);
			return CreateEmotionVfx(motionType, faceType, voiceId, text, 1.5f);
		}

		/// <summary>
		/// The figure moves and speaks; the text shows for time seconds, then goes away.
		/// </summary>
		protected VfxBase CreateEmotionVfx(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string text, float time)
		{
			var character = _classCardView == null ? null : _classCardView.ClassCharacter;
			if (character == null || BattleMgrBase.GetIns().IsRecovery)
			{
				return WaitVfx.Create(time);
			}
			var vfx = SequentialVfxPlayer.Create();
			if (!string.IsNullOrEmpty(voiceId))
			{
				vfx.Register(character.CreateLoadVoiceResource(voiceId));
			}
			vfx.Register(InstantVfx.Create(() =>
			{
				character.PlayMotion(motionType);
				character.ChangeFace(faceType);
			}));
			if (!string.IsNullOrEmpty(voiceId))
			{
				vfx.Register(character.PlayVoice(voiceId));
			}
			if (!string.IsNullOrEmpty(text))
			{
				vfx.Register(character.ShowVoiceMessage(text));
			}
			vfx.Register(WaitVfx.Create(time));
			if (!string.IsNullOrEmpty(text))
			{
				vfx.Register(character.HideVoiceMessage());
			}
			vfx.Register(InstantVfx.Create(() => character.ChangeFace(ClassCharaPrm.FaceType.skin_01)));
			return vfx;
		}
	}
}
