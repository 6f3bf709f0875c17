using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Layer helpers on game objects.
	/// </summary>
	public static class GameObjectExtension
	{
		/// <summary>Puts the object on the layer, and with recursive all its children too.</summary>
		public static void SetLayer(this GameObject gameObject, int layer, bool recursive = false)
		{
			if (recursive)
			{
				MotionUtils.SetLayerAll(gameObject, layer);
				return;
			}
			gameObject.layer = layer;
		}
	}
}
