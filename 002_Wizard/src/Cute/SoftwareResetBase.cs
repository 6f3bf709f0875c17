using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Restarts the game without quitting: the framework's part clears the managers' registry and
	/// loads the first scene again; the game registers what else it must reset first.
	/// </summary>
	public class SoftwareResetBase
	{
		private static bool _isSoftwareReset;
		private static System.Action _beforeReset;

		/// <summary>True while a reset is in progress.</summary>
		public static bool IsSoftwareReset()
		{
			return _isSoftwareReset;
		}

		/// <summary>The game's own reset work, run before the scene reloads.</summary>
		protected static void SetBeforeResetAction(System.Action action)
		{
			_beforeReset = action;
		}

		/// <summary>
		/// Resets: runs the game's reset work, then loads the first scene (scene 0) again.
		/// </summary>
		protected static void Execute(System.Action onReset)
		{
			_isSoftwareReset = true;
			EventExtension.Call(_beforeReset);
			EventExtension.Call(onReset);
			UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			_isSoftwareReset = false;
		}
	}
}
