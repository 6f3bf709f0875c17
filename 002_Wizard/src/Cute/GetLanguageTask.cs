/*
 * Fetches the languages the server allows and rebuilds the global language and font lookup tables
 * from the response. When autoChange was set through SetParameter and the device's system language
 * is among the response keys, ParseLanguagesData saves and applies that language, its font and the
 * default voice language. It then reloads system text and rebuilds resource paths. If afterwards
 * no language setting is saved at all, Japanese is saved and applied instead.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
    public class GetLanguageTask : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetLanguage;
        /// <summary>
        /// False by default, so without SetParameter(true) the device language is never adopted
        /// automatically.
        /// </summary>
        private bool autoChange = false;

        public override string Url
        {
            get
            {
                // URLの生成
                string url = string.Format(
                    "{0}{1}",
                    CustomPreference.GetApplicationServerURL(),
                    CuteNetworkDefine.ApiUrlList[apiType]
                    );
                return url;
            }
        }

        public void SetParameter(bool autoChange)
        {
            this.autoChange = autoChange;
        }

        /// <summary>
        /// Reads result_code straight from data_headers rather than through a base Parse, and
        /// returns it unchanged. The lookup tables are only touched on success with non-empty data.
        /// </summary>
        public int ParseLanguagesData()
        {
            LitJson.JsonData dataHeaders = ResponseData["data_headers"];
            int resultCode = dataHeaders["result_code"].ToInt();
            if (resultCode != (int)CuteDefine.RESULT_CODE.RESULT_CODE_SUCCESS)
                return resultCode;

            // The enum name, such as "Japanese" or "English", is the string compared against the
            // response keys below.
            var sys_lang = Application.systemLanguage.ToString();

            if (ResponseData["data"].Count > 0)
            {
                // Both tables are emptied first, so a repeated call does not hit duplicate keys on
                // Add.
                Global.LanguageList.Clear();
                Global.font_language_list.Clear();

                JsonData language_list = ResponseData["data"]["allowed_languages"];
                // The three arrays are matched by position: entry i of allowed_languages keys
                // display name i and font i. The other two arrays must therefore be at least as
                // long as allowed_languages.
                for (int i = 0; i < language_list.Count; i++)
                {
                    Global.LanguageList.Add(language_list[i].ToString(),
                                            ResponseData["data"]["languages_display"][i].ToString());

                    Global.font_language_list.Add(language_list[i].ToString(),
                                            ResponseData["data"]["font"][i].ToString());
                }

                //ロケール（CustomPreference.SetLanguage）保存処理
                if (autoChange && language_list.Keys.Contains(sys_lang))
                {
                    Toolbox.SavedataManager.SetString("LANG_SETTING", language_list[sys_lang].ToString());
                    Toolbox.SavedataManager.SetString("LANG_FONT", ResponseData["data"]["font"][sys_lang].ToString());

                    Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage(language_list[sys_lang].ToString()));

                    // Reads back the values just saved, so the applied settings come from the save
                    // data.
                    CustomPreference.SetLanguage(Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty));
                    CustomPreference.SetSoundLanguage(Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", string.Empty));

                    Wizard.Data.SystemText = new Wizard.SystemText();
                    Wizard.Data.SystemText.Initialize();

                    CustomPreference.createResourcePath();
                }

                string langStatus = Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty);
                // Runs whatever autoChange is, so when nothing was saved before and the block
                // above stored nothing, the app ends up in Japanese.
                if (string.IsNullOrEmpty(langStatus))
                {
                    Toolbox.SavedataManager.SetString("LANG_SETTING", "Jpn");
                    // font_language_list must hold a Jpn entry at this point.
                    Toolbox.SavedataManager.SetString("LANG_FONT", Global.font_language_list["Jpn"]);

                    Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage("Jpn"));

                    CustomPreference.SetLanguage(Toolbox.SavedataManager.GetString("LANG_SETTING", string.Empty));
                    CustomPreference.SetSoundLanguage(Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", string.Empty));
                }
            }
            return resultCode;
        }
    }
}
