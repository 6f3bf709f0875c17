using System.Collections;
using UnityEngine;
using Wizard;

namespace Cute
{
	/// <summary>
	/// The boot's steps around the application server: the language setting the game starts with
	/// (before SetUp may read it) and the game start check after login.
	/// </summary>
	public class BootNetwork : MonoBehaviour, IManager
	{
		/// <summary>True once the language to start with is set.</summary>
		public static bool IsDoneLanguageSetting { get; private set; }

		/// <summary>True once the game start check of this session has succeeded.</summary>
		public static bool IsDoneGameStartCheck { get; private set; }

		private IEnumerator Start()
		{
			Toolbox.BootNetwork = this;
			while (!Toolbox.isFrameWorkLoaded())
			{
				yield return null;
			}
			// The saved language, or on the first start the default one; the title's language
			// request may replace it with the device's language.
			CustomPreference.SetLanguage(Toolbox.SavedataManager.GetString(SavedataManager.LANGUAGE_KEY, SystemDefine._languagePref));
			CustomPreference.SetSoundLanguage(Toolbox.SavedataManager.GetString(SavedataManager.LANGUAGE_SOUND_KEY, SwitchLanguage.GetDefaultVoiceLanguage(CustomPreference.GetLanguage())));
			IsDoneLanguageSetting = true;
		}

		/// <summary>
		/// Sends the game start check; IsDoneGameStartCheck turns true when it succeeds.
		/// </summary>
		public void StartGameStartCheck()
		{
			IsDoneGameStartCheck = false;
			GameStartCheckTask task = new GameStartCheckTask();
			task.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(task, result => { IsDoneGameStartCheck = true; }, null, null, true, false, true));
		}
	}
}
