// Stands in for the Spine runtime's Unity component that drives a skeleton from an Animator. It
// holds the skeleton's state; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimator : MonoBehaviour
	{
		private Skeleton _skeleton;

		public Skeleton skeleton
		{
			get
			{
				if (_skeleton == null)
				{
					_skeleton = new Skeleton();
				}
				return _skeleton;
			}
		}
	}
}
