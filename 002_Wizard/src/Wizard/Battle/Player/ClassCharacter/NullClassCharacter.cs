/*
 * Implements IClassCharacter with no scene object: GameObject is null, the motion, face and
 * animation methods do nothing, and every vfx method returns the shared NullVfx instance, so
 * callers can use it without checks.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter {
	public class NullClassCharacter : IClassCharacter {
		public NullClassCharacter() {}

 		public GameObject GameObject { get { return null; } }
 
 		public VfxBase CreateLoadResouceVfx() {
 			return NullVfx.GetInstance();
 		}
 
 		public void PlayMotion(ClassCharaPrm.MotionType motionType) {}
 		public void ChangeFace(ClassCharaPrm.FaceType faceType) {}
 		public void SetAnimationEnable(bool enable){}
 
 		public VfxBase CreateLoadVoiceResource(string voiceId) {
 			return NullVfx.GetInstance();
 		}
 
 		public VfxBase PlayVoice(string voiceId, bool forcePlay = false) {
 			return NullVfx.GetInstance();
 		}
 
 		public VfxBase ShowVoiceMessage(string text) {
 			return NullVfx.GetInstance();
 		}
 
 		public VfxBase HideVoiceMessage() {
 			return NullVfx.GetInstance();
 		}

		public VfxBase ShowEnviromentMessage(string text) {
			return NullVfx.GetInstance();
		}

		public VfxBase HideEnviromentMessage() {
			return NullVfx.GetInstance();
		}
	}
}
