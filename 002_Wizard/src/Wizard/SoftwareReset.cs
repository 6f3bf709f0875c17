using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Restarts the game at its first scene: the game manager object and the UI root are thrown
	/// away so the first scene builds them again, and the boot runs once more.
	/// </summary>
	public class SoftwareReset : Cute.SoftwareResetBase
	{
		/// <summary>Registers the game's part of a reset; SetUp calls it at boot.</summary>
		public static void setAction()
		{
			SetBeforeResetAction(ResetGame);
		}

		public static void exec(Action onReset = null)
		{
			Execute(onReset);
		}

		private static void ResetGame()
		{
			if (ToolboxGame.UIManager != null)
			{
				UnityEngine.Object.Destroy(ToolboxGame.UIManager.gameObject);
				ToolboxGame.UIManager = null;
			}
			if (ToolboxGame.SetUp != null)
			{
				UnityEngine.Object.Destroy(ToolboxGame.SetUp.gameObject);
				ToolboxGame.SetUp = null;
			}
			ToolboxGame.DestroyNetworkAgent();
			GameMgr.Destroy();
			Global.IS_LOAD_ALLDONE = false;
		}
	}
}
