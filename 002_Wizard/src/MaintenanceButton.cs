/*
 * Greys out this button's GameObject when the my-page data lists the serialized maintenance type,
 * checking at Start and again each time the object is enabled.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// 特定名称(_type)のメンテナンス状態ならば、ボタンを灰色表示にする。
/// </summary>
public class MaintenanceButton : MonoBehaviour
{
    [SerializeField]
    private Wizard.NetworkDefine.MAINTENANCE_TYPE _type;

    // Use this for initialization
    private void Start()
    {
        this.UpdateDisplay();
    }

    private void OnEnable()
    {
        this.UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        // Returns quietly while page data is not loaded; the next enable checks again.
        if (Wizard.Data.MyPage == null) return;

        if (Wizard.Data.MyPage.data != null && Wizard.Data.MyPage.data.maintenance_code_list.Contains(_type))
        {
            UIManager.SetObjectToGrey(this.gameObject, true);
        }
    }
}
