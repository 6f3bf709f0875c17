using System;
using UnityEngine;
using Wizard;

namespace Cute
{
	/// <summary>
	/// What the requests report about this device and application.
	/// </summary>
	public class DeviceManager : MonoBehaviour, IManager
	{
		/// <summary>
		/// Platforms of the client, as sent in client_type.
		/// </summary>
		public enum DeviceType
		{
			IOS = 1,
			Android = 2,
			PC = 3,
		}

		private static string _versionName = SystemDefine._currentAppliversion;

		private void Start()
		{
			Toolbox.DeviceManager = this;
		}

		/// <summary>
		/// Takes the application version from SystemDefine.
		/// </summary>
		public static void SetVersionName()
		{
			_versionName = SystemDefine._currentAppliversion;
		}

		public string GetAppVersionName()
		{
			return _versionName;
		}

		public DeviceType GetDeviceType()
		{
			return DeviceType.PC;
		}

		public string GetModelName()
		{
			return Environment.OSVersion.Platform.ToString();
		}

		public string GetDeviceName()
		{
			return Environment.MachineName;
		}

		public string GetGraphicsDeviceName()
		{
			return "None";
		}

		public string GetOsVersion()
		{
			return Environment.OSVersion.VersionString;
		}

		/// <summary>
		/// This installation's id: the udid it keeps for the application server.
		/// </summary>
		public string GetDeviceUniqueIdentifier()
		{
			return Certification.Udid;
		}

		public string GetIpAddress()
		{
			return "127.0.0.1";
		}
	}
}
