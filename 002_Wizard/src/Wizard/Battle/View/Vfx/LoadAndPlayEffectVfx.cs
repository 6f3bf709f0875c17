/*
 * Loads a 2D effect by file name, attaches the named sound cue, then plays both at a position and
 * waits waitTime seconds; in recovery every constructor registers nothing.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class LoadAndPlayEffectVfx : SequentialVfxPlayer
	{
		public LoadAndPlayEffectVfx(string fileName, string criSeName, Transform baseTransform, float waitTime = 0f)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			Setup(fileName, criSeName, () => baseTransform.position, waitTime);
		}

		public LoadAndPlayEffectVfx(string fileName, string criSeName, Vector3 position, float waitTime)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			Setup(fileName, criSeName, () => position, waitTime);
		}

		public LoadAndPlayEffectVfx(string fileName, string criSeName, System.Func<Vector3> getPosition, float waitTime)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			Setup(fileName, criSeName, getPosition, waitTime);
		}

		private void Setup(string fileName, string criSeName, System.Func<Vector3> getPosition, float waitTime)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			GameObject effectGameObject = null;
			// The load step stores the created object in this local variable through its closure,
			// and the play step reads it through its own closure, so the play step must stay after
			// the load step in this sequence.
			Register(new WaitLoadEffectAndSetSeVfx(fileName, criSeName, (GameObject e) => { effectGameObject = e; }));
			Register(ParallelVfxPlayer.Create(
				new PlayEffectAndSeVfx(() => effectGameObject, getPosition),
				WaitVfx.Create(waitTime)
			));
		}
	}
}
