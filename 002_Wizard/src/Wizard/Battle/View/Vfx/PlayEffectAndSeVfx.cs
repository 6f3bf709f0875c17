/*
 * Plays a loaded effect the way its base class does and, if the effect object carries a
 * CriAtomSource such as the one WaitLoadEffectAndSetSeVfx attaches, also starts that sound.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class PlayEffectAndSeVfx : PlayEffectVfx
	{
		public PlayEffectAndSeVfx(System.Func<GameObject> getLoadedEffectObject, Transform baseTransform) : base(getLoadedEffectObject, baseTransform) { }
		public PlayEffectAndSeVfx(System.Func<GameObject> getLoadedEffectObject, Vector3 position) : base(getLoadedEffectObject, position) { }
		public PlayEffectAndSeVfx(System.Func<GameObject> getLoadedEffectObject, System.Func<Vector3> getPosition) : base(getLoadedEffectObject, getPosition) { }
		public override void Play()
		{
			base.Play();
			// m_effectObject is assigned inside base.Play unless it returns early.
			if (m_effectObject == null)
			{
				return;
			}
			// An object without a CriAtomSource only plays the effect.
			var source = m_effectObject.GetComponent<CriAtomSource>();
			if (source != null)
			{
				source.Play();
			}
		}
	}
}
