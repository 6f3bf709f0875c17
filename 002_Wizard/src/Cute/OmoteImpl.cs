/*
 * Wires the OmotePlugin component on the same GameObject into the app lifecycle. Awake keeps the
 * object alive across scene loads and sets a default country. It also subscribes a push handler
 * that turns invitation pushes into a toast and an invite flag on the my-page UI. Start runs its
 * setup once: if the framework is loaded and a UDID exists, it applies the saved country and sends
 * a conversion and a session. Each resume from pause sends another session.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using GameDataDefine;

namespace Cute
{
    public class OmoteImpl : MonoBehaviour
    {
        /// <summary>
        /// Set only at the end of Start's first pass, whether or not the conversion was sent. Awake
        /// resets it.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Message prefixes for several languages. A push whose text starts with any of them is
        /// treated as an invitation, so a new language needs its prefix appended here.
        /// </summary>
        static private string[] aszInvitationPushLabels = new string[]
        {
            "【招待】", 
            "You have a match",
            "You have a private match invitation",
            "[초대]",
            "【邀請】",
            "Reçu 1 invitation",
            "Hai un invito per un match",
            "Ausstehende Einladung"
        };

        void Awake()
        {
            isInitialized = false;
            // Keeps this component, and with it the push subscription made below, alive across
            // scene changes.
            DontDestroyOnLoad(this);
            OmotePlugin ompl = GetComponent<OmotePlugin>();
            if (ompl == null)
            {
                return;
            }
            // Default country until Start replaces it from saved data. Pushes that arrive before
            // Start run with JP.
            ompl.country = "JP";
            ompl.OnReceivedPushNotification += delegate (object sender, OmotePlugin.PushNotificationEventArgs e) {

                bool    bPushCanceled = false;

                for (int idx = 0; idx < aszInvitationPushLabels.Length; ++idx)
                {
                    // Only a prefix match counts, so a label appearing later in the message is
                    // ignored. String IndexOf with a string argument is culture-sensitive.
                    if (e.Message.IndexOf(aszInvitationPushLabels[idx]) == 0)
                    {
                        bPushCanceled = true;
                        break;
                    }
                }

                if (bPushCanceled)
                {
                    NativePluginWrapper.ShowToast(e.Message);
                    // The my-page screen may not exist when the push arrives, so the invite flag
                    // is set only when an instance is present.
                    if (MyPageUINew.GetInstance() != null)
                    {
                        MyPageUINew.GetInstance().ReceivedInvite(true);
                    }
                }
                return;
            };
        }

        void Start()
        {
            OmotePlugin ompl = GetComponent<OmotePlugin>();
            if (isInitialized || ompl == null)
            {
                return;
            }

            // If the framework is not loaded or Certification.Udid is empty, the country stays JP
            // and nothing is sent. isInitialized still becomes true below, so this component never
            // retries the check.
            if ((Toolbox.isFrameWorkLoaded() == true) && (Certification.Udid != string.Empty))
            {
                SetCountryUsingSaveData(ompl);
                ompl.SendConversion(Certification.Udid);
                ompl.SendSession();
            }
            isInitialized = true;
        }
        
        void OnApplicationPause(bool pauseStatus)
        {
            // A false pauseStatus means the app is resuming, so every return to the foreground
            // reports a new session.
            if (!pauseStatus) 
            {
                OmotePlugin ompl = GetComponent<OmotePlugin>();
                if (ompl != null)
                {
                    ompl.SendSession();
                }
            }
        }

        /// <summary>
        /// Maps the saved language code to a two-letter country and pushes it to the plugin through
        /// UpdateCountry. For example, "Kor" becomes KR and "Cht" becomes TW.
        /// </summary>
        public void SetCountryUsingSaveData(OmotePlugin omoteScript)
        {
            string language = PlayerPrefs.GetString(SavedataManager.OMOTENASHI_COUNTRY_KEY);
            switch(language)
            {
                case "Jpn":
                    omoteScript.country = "JP";
                    break;
                case "Kor":
                    omoteScript.country = "KR";
                    break;
                case "Cht":
                    omoteScript.country = "TW";
                    break;
                case "Ger":
                    omoteScript.country = "DE";
                    break;
                case "Fre":
                    omoteScript.country = "FR";
                    break;
                case "Ita":
                    omoteScript.country = "IT";
                    break;
                case "Chs":
                // Chs, Eng, an unset key and any unknown code all fall through to US.
                case "Eng":
                default:
                    omoteScript.country = "US";
                    break;
            }
            omoteScript.UpdateCountry(omoteScript.country);
        }
    }
}
