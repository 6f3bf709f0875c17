using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Restarts the game without quitting: the game's own reset work runs, then the first scene
	/// (the one the framework booted in) loads again.
	/// </summary>
	public class SoftwareResetBase
	{
		/// <summary>The scene the game starts in; BootSystem records it at boot.</summary>
		internal static string FirstSceneName;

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
		/// Resets: runs the game's reset work, then loads the first scene again.
		/// </summary>
		protected static void Execute(System.Action onReset)
		{
			_isSoftwareReset = true;
			EventExtension.Call(_beforeReset);
			EventExtension.Call(onReset);
			UnityEngine.SceneManagement.SceneManager.LoadScene(FirstSceneName);
			_isSoftwareReset = false;
		}
	}
}
