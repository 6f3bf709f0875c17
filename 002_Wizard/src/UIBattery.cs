/*
 * Shows the device battery state read from WizardNative: a charging marker, one of six level
 * sprites, and a percentage label. Awake registers the object with WizardNative and hides it, so
 * it stays hidden until something enables it. Start and each enable refresh the display, and
 * OnDestroy unregisters the object.
 */
using UnityEngine;
//for Battery

public class UIBattery : MonoBehaviour
{
    [SerializeField]
    private UISprite BatterySprite;

    [SerializeField]
    private UISprite ChargingSprite;

    [SerializeField]
    private UILabel BatteryLevelLabel;   


    // Use this for initialization
    void Awake()
    {
        WizardNative.Instance.AddList(this.gameObject);
        this.gameObject.SetActive(false);
    }

    void Start()
    {
        this.BatterySprite = this.GetComponent<UISprite>();

        UpdateIcon();
    }
    public void UpdateIcon()
    {
        if (WizardNative.Instance.m_IsCharging)
        {
            this.ChargingSprite.gameObject.SetActive(true);
        }
        else
        {
            this.ChargingSprite.gameObject.SetActive(false);
        }

        // Level over scale gives the fraction; for example, 50/100 gives 0.5, which picks
        // icon_battery_05 and shows 50. A zero scale gives infinity or NaN, and NaN fails every
        // comparison, landing on icon_battery_01.
        float batteryRatio = (float)WizardNative.Instance.m_BatteryLevel / (float)WizardNative.Instance.m_BatteryScale;
        // バッテリーの利用可能な残容量をLevelとScaleを使用して計算し、アイコンの表示を切り替えます。
        string spriteStr = null;

        if (batteryRatio >= 0.8f)
        {
            spriteStr = "icon_battery_06";
        }
        else if (batteryRatio >= 0.5f)
        {
            spriteStr = "icon_battery_05";
        }
        else if (batteryRatio >= 0.3f)
        {
            spriteStr = "icon_battery_04";
        }
        else if (batteryRatio >= 0.2f)
        {
            spriteStr = "icon_battery_03";

        }
        else if (batteryRatio >= 0.1f)
        {
            spriteStr = "icon_battery_02";
        }
        else
        {
            spriteStr = "icon_battery_01";
        }

        // The value is not rounded, so a ratio such as 1/3 shows several decimal digits.
        BatteryLevelLabel.text = (batteryRatio * 100.0f).ToString();            // 充電率を表示
        BatterySprite.spriteName = spriteStr;                                 // バッテリー画像を切り替え
    }

    void OnEnable()
    {
        UpdateIcon();
    }

    void OnDestroy()
    {
        WizardNative.Instance.RemoveList(this.gameObject);
    }
}
