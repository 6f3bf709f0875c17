/*
 * Shows an already loaded effect object at a position. The constructors store a function that
 * returns the object and a function that returns the position, and Play calls both, activates the
 * object, places it, starts its Effect and ends the step at once. The effect's own lifetime is
 * tracked through IEffectVfx: RemoveCheck keeps a following effect on its target and, once
 * Effect.IsPlay returns false, destroys the effect object and sets IsEffectEnd. In recovery the
 * constructors store nothing.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class PlayEffectVfx : VfxBase, IEffectVfx
	{
		private Func<GameObject> m_getLoadedEffectObject;
		private Func<Vector3> m_getPosition;
		protected GameObject m_effectObject;
		private Effect m_effect;
		private Transform m_targetTransform;


		/// <summary> 固定座標にエフェクトを出す </summary>
		/// <param name="getLoadedEffectObject"> ロードしたエフェクトオブジェクトを返す関数</param>
		/// <param name="baseTransform"> 出す場所になる Transform　</param>
		/// <param name="isFollow"> baseTransform に追従するか </param>
		public PlayEffectVfx(Func<GameObject> getLoadedEffectObject, Transform baseTransform, bool isFollow = false)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			IsFollow = isFollow;
			m_targetTransform = baseTransform;
			// The position is read when Play runs, so a transform that moves before then is
			// respected.
			Setup(getLoadedEffectObject,() => baseTransform.position);
		}

		/// <summary> 固定位置にエフェクトを出す </summary>
		public PlayEffectVfx(Func<GameObject> getLoadedEffectObject, Vector3 position, bool isFollow = false)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			IsFollow = isFollow;
			// Only the Transform constructor keeps a target, so for the other two constructors
			// IsFollow changes nothing in RemoveCheck.
			m_targetTransform = null;
			Setup(getLoadedEffectObject, () => position);
		}

		/// <summary> 位置が途中で変わりうるエフェクトを出す </summary>
		/// <param name="getPosition"> 位置が変わりうる場合の位置を返す関数</param>
		public PlayEffectVfx(Func<GameObject> getLoadedEffectObject, Func<Vector3> getPosition ,bool isFollow = false)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			IsFollow = isFollow;
			m_targetTransform = null;
			Setup(getLoadedEffectObject, getPosition);
		}

		public bool IsEffectEnd { get; private set; }
		public bool IsFollow { get; private set; }

		private void Setup(Func<GameObject> getLoadedEffectObject, Func<Vector3> getPosition)
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}

			m_getLoadedEffectObject = getLoadedEffectObject;
			m_getPosition = getPosition;
		}

		// 準備完了しているのが前提とする。準備ができていない場合は別途招致せよ
		public override void Play()
		{
			if (BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			base.Play();
			// The loader is called here rather than in the constructor, so the effect may finish
			// loading after this step is built.
			m_effectObject = m_getLoadedEffectObject();
			m_effectObject.SetActive(true);
			m_effectObject.transform.position = m_getPosition();
			m_effect = m_effectObject.GetComponent<Effect>();
			m_effect.Play();
			IsEnd = true;
		}

		public void RemoveCheck()
		{
			if (IsFollow && m_targetTransform != null)
			{
				m_effectObject.transform.position = m_targetTransform.position;
			}
			if (m_effect.IsPlay())
			{
				return;
			}
			DestroyEffect();
		}

		public void DestroyEffect() {
			// Destroys the whole GameObject that holds the Effect component, not just the
			// component.
			UnityEngine.Object.Destroy(m_effect.gameObject);
			IsEffectEnd = true;
		}
	}
}
