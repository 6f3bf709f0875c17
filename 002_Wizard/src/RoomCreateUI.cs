/*
 * Sets the room creation dialog text from RuleName when Start runs, so RuleName and IsShowCheckBox
 * must be assigned before that. When the checkbox is shown it is bound to the friend-watch permit
 * preference and the widget pivots at the center. Otherwise the toggle is hidden and the pivot
 * moves to the bottom.
 */
using UnityEngine;
using Wizard.Dialog.Setting;

public class RoomCreateUI : MonoBehaviour
{
    [SerializeField]
    UILabel m_text;

    [SerializeField]
    ItemToggle m_simpleStageToggle;

    public string RuleName { get; set; }
    public bool IsShowCheckBox { get; set; }

    public void Start()
    {
        Wizard.SystemText SystemText = Wizard.Data.SystemText;

        var getUIWidget = GetComponent<UIWidget>();
        m_text.text = SystemText.Get("Dia_Room_001_Text", new string[] { RuleName });
        if (IsShowCheckBox)
        {
            SettingToggle_SimpleStage();
            getUIWidget.pivot = UIWidget.Pivot.Center;
        }
        else
        {
            m_simpleStageToggle.gameObject.SetActive(false);
            getUIWidget.pivot = UIWidget.Pivot.Bottom;
        }
    }

    ItemToggle SettingToggle_SimpleStage()
    {
        Wizard.SystemText SystemText = Wizard.Data.SystemText;

        ItemToggle getItem = m_simpleStageToggle;
        getItem.SetTitleLabel(SystemText.Get("Dia_Room_001_CheckBox"));

        // The toggle starts from the stored preference.
        bool nowIsSimple = Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT);
        getItem.SetValue(nowIsSimple, true);
        // Every change is written straight back to the preference, so the choice is saved before
        // the dialog is confirmed.
        getItem.AddChangeCallback(() =>
        {
            bool toggleIsSimple = getItem.GetValue();
            Wizard.PlayerPrefsWrapper.SetBool(Wizard.PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT, toggleIsSimple);
        });
        getItem.SetActive_SeparatorLine(true);
        return getItem;
    }
}
