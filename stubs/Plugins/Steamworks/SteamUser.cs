// Stands in for Steamworks.NET's SteamUser, SteamUtils and their id types. With no Steam client,
// the signed-in user and the app are fixed plain ids; they prove no licence or ownership.
namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id)
		{
			m_SteamID = id;
		}

		public override string ToString()
		{
			return m_SteamID.ToString();
		}
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public override string ToString()
		{
			return m_AppId.ToString();
		}
	}

	public static class SteamUser
	{
		/// <summary>The id of the first individual account in Steam's numbering.</summary>
		public static CSteamID GetSteamID()
		{
			return new CSteamID(76561197960265729UL);
		}
	}

	public static class SteamUtils
	{
		/// <summary>Steam's public test app id.</summary>
		public static AppId_t GetAppID()
		{
			return new AppId_t(480);
		}
	}
}
