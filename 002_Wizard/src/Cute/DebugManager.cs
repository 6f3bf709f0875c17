using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The framework's debug manager and its log levels.
	/// </summary>
	public class DebugManager : MonoBehaviour, IManager
	{
		public enum LOG_LEVEL
		{
			NORMAL,
			HIGH,
			VERY_HIGH,
			VERY_HIGH2,
		}

		private void Start()
		{
			Toolbox.DebugManager = this;
		}
	}
}
