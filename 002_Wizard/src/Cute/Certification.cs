using System;
using System.Collections;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The player's credentials with the application server: the device's udid (made once and
	/// kept), the viewer id and short udid the sign-up assigns (kept), and the session id of the
	/// running session.
	/// </summary>
	public class Certification
	{
		private const string VIEWER_ID_KEY = "CUTE_VIEWER_ID";
		private const string UDID_KEY = "CUTE_UDID";
		private const string SHORT_UDID_KEY = "CUTE_SHORT_UDID";

		public static int ViewerId
		{
			get { return PlayerPrefs.GetInt(VIEWER_ID_KEY, 0); }
			set
			{
				PlayerPrefs.SetInt(VIEWER_ID_KEY, value);
				PlayerPrefs.Save();
			}
		}

		public static int ShortUdid
		{
			get { return PlayerPrefs.GetInt(SHORT_UDID_KEY, 0); }
			set
			{
				PlayerPrefs.SetInt(SHORT_UDID_KEY, value);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Made on first use and kept; the sign-up reply must echo it.
		/// </summary>
		public static string Udid
		{
			get
			{
				string udid = PlayerPrefs.GetString(UDID_KEY, string.Empty);
				if (string.IsNullOrEmpty(udid))
				{
					udid = Guid.NewGuid().ToString();
					PlayerPrefs.SetString(UDID_KEY, udid);
					PlayerPrefs.Save();
				}
				return udid;
			}
		}

		public static string SessionId { get; set; }

		/// <summary>
		/// Signs up when this device has no viewer id yet, then starts the game start check
		/// (BootNetwork.IsDoneGameStartCheck turns true when it is done).
		/// </summary>
		public IEnumerator Login()
		{
			if (ViewerId == 0)
			{
				SignUpTask task = new SignUpTask();
				task.SetParameter();
				yield return Toolbox.NetworkManager.Connect(task, null, null, null, true, false, true);
			}
			if (ViewerId != 0)
			{
				// The game's managers read the player's id from GameMgr (battles, rooms, rankings).
				GameMgr.GetIns().SetViewerID(ViewerId);
				Toolbox.BootNetwork.StartGameStartCheck();
			}
		}

		/// <summary>
		/// Fetches the languages the server offers and keeps the saved one (or the device's, on
		/// the first start).
		/// </summary>
		public IEnumerator GetLanguage()
		{
			GetLanguageTask task = new GetLanguageTask();
			task.SetParameter(string.IsNullOrEmpty(Toolbox.SavedataManager.GetString(SavedataManager.LANGUAGE_KEY, string.Empty)));
			yield return Toolbox.NetworkManager.Connect(task, result => task.ParseLanguagesData(), null, null, true, false, true);
		}
	}
}
