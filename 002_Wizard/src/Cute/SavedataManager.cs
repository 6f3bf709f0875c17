/*
 * A MonoBehaviour that passes each read, write, delete, key check and save straight to the
 * ObscuredPrefs store of the Anti-Cheat Toolkit. On Start it registers itself as
 * Toolbox.SavedataManager so other code can reach it. The constants are key names used with these
 * methods.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Cute
{
    /// <summary>
    /// セーブ管理スクリプト
    /// </summary>
    public class SavedataManager : MonoBehaviour,IManager
    {
        //定数
        public const string RESOURCE_VERSION_KEY = "RES_VER";
        /// <summary>
        /// These two are static fields, not const, so they can be changed at run time, unlike the
        /// other keys.
        /// </summary>
        public static string OMOTENASHI_COUNTRY_KEY = "OMOTE_COUNTRY";
        public static string LANGUAGE_CHANGE = "LANG_CHANGE";
        public const string LANGUAGE_FIRST_SET = "LANG_FIRST_SET";
        public const string LANGUAGE_KEY = "LANG_SETTING";
        public const string LANGUAGE_SOUND_KEY = "LANG_SOUND_SETTING";
        public const string LANGUAGE_FONT_KEY = "LANG_FONT";
        public const string RESOURCE_HASH_KEY = "RES_HASH";

        private void Start()
        {
            // Registration happens on Start, so Toolbox.SavedataManager is still null during the
            // first Awake calls of other objects.
            Toolbox.SavedataManager = this;
        }

        void OnDestroy()
        {
        }

        public void DeleteAll()
        {
            // Removes every ObscuredPrefs key, including the resource and language keys above.
            ObscuredPrefs.DeleteAll();
        }

        public void DeleteKey(string key)
        {
            ObscuredPrefs.DeleteKey(key);
        }

        public float GetFloat(string key, float defaultValue = 0.0f)
        {
            // The default is returned when the key is not present.
            return ObscuredPrefs.GetFloat(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            ObscuredPrefs.SetFloat(key, value);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return ObscuredPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            ObscuredPrefs.SetInt(key, value);
        }

        public string GetString(string key, string defaultValue = "")
        {
            return ObscuredPrefs.GetString(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            ObscuredPrefs.SetString(key, value);
        }

        public bool HasKey(string key)
        {
            return ObscuredPrefs.HasKey(key);
        }

        public void Save()
        {
            // Call after a group of Set calls to write them out.
            ObscuredPrefs.Save();
        }
    }
}
