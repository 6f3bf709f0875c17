/*
 * Shows a story summary text next to a toggle bound to the saved flag
 * IS_SKIP_CLEARED_STORY_BATTLE. Start loads the flag into the toggle and saves it back on every
 * change.
 */
using UnityEngine;
using Wizard;
using Wizard.Dialog.Setting;

namespace Wizard
{
    public class StorySummaryDialog : MonoBehaviour
    {
        [SerializeField] private UILabel _summaryLabel = default;

        [SerializeField] private ItemToggle _itemToggle = default;

        public StorySummaryDialog()
        {
        }

        // Use this for initialization
        private void Start()
        {
            var skipSummaryKey = PlayerPrefsWrapper.IS_SKIP_CLEARED_STORY_BATTLE;

            _itemToggle.SetTitleLabel(Data.SystemText.Get("Story_0035"));
            _itemToggle.SetValue(PlayerPrefsWrapper.GetBool(skipSummaryKey), true);

            _itemToggle.AddChangeCallback(new EventDelegate.Callback(() =>
            {
                // Reads the toggle when the change fires, so the saved flag always follows its
                // current value.
                PlayerPrefsWrapper.SetBool(skipSummaryKey, _itemToggle.GetValue());
            }));
        }

        /// <summary>
        /// 概要テキストの設定
        /// </summary>
        public void SetSummary(string summary)
        {
            _summaryLabel.SetWrapText(summary);
        }
    }
}
