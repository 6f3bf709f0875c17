using System.Collections;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The game's own registry beside Cute.Toolbox: the game manager, the UI manager, SetUp and
	/// the realtime battle agent, each stored here by its owner.
	/// </summary>
	public static class ToolboxGame
	{
		public static GameMgr GameManager;

		public static UIManager UIManager;

		public static SetUp SetUp;

		/// <summary>Set by the agent itself when it wakes.</summary>
		public static RealTimeNetworkBattleAgent RealTimeNetworkBattle { get; private set; }

		/// <summary>The application server client, as Cute.Toolbox holds it.</summary>
		public static Cute.NetworkManager NetworkManager
		{
			get { return Cute.Toolbox.NetworkManager; }
		}

		public static void SetRealTimeNetworkBattle(RealTimeNetworkBattleAgent agent)
		{
			RealTimeNetworkBattle = agent;
		}

		/// <summary>
		/// Creates the realtime battle agent (it survives scene changes) and waits until it has
		/// registered itself.
		/// </summary>
		public static IEnumerator CreateRealtTimeNetworkBattleAgent()
		{
			if (RealTimeNetworkBattle == null)
			{
				GameObject agentObject = new GameObject("RealTimeNetworkBattleAgent");
				agentObject.AddComponent<RealTimeNetworkBattleAgent>();
			}
			while (RealTimeNetworkBattle == null)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Destroys the realtime battle agent, if there is one.
		/// </summary>
		public static void DestroyNetworkAgent()
		{
			if (RealTimeNetworkBattle != null)
			{
				RealTimeNetworkBattle.DestroyObj();
				RealTimeNetworkBattle = null;
			}
		}
	}
}
