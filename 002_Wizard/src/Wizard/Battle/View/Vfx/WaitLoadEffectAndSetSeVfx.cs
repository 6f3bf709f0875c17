/*
 * Loads an effect the way WaitLoadEffectVfx does, and before passing the object on adds a
 * CriAtomSource cued to criSeName when the object exists and the name is not empty.
 */
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class WaitLoadEffectAndSetSeVfx : WaitLoadEffectVfx
	{
		public WaitLoadEffectAndSetSeVfx(string fileName, string criSeName, System.Action<GameObject> setEffectObject) :
			base(fileName, (GameObject effectObject) =>
			{
				if (BattleMgrBase.GetIns().IsRecovery)
				{
					return;
				}
				if (effectObject != null && !string.IsNullOrEmpty(criSeName))
				{
					effectObject.AddComponent<CriAtomSource>().cueName = criSeName;
				}

				setEffectObject.Call(effectObject);
			}) { }
	}
}
