/*
 * Holds the top bar's widgets and switches between title mode and name-window mode, and fills in
 * the battle-point display. Awake starts it in title mode, with the name window hidden.
 * ChangeNameWindowMode and SetBackButtonActive then change which parts are visible. On destroy it
 * takes its crystal and rupy labels out of the UIManager's shared label lists, so those lists stop
 * holding labels of a destroyed bar.
 */
using UnityEngine;

public class TopBar : MonoBehaviour
{
    //タイトル本来の形態
    [SerializeField] public GameObject TitleObject;
    //名前ウインドウ本来の形態
    [SerializeField] public GameObject NameWindowObject;
    //クリスタル購入
    [SerializeField] public UIButton BuyCrystalButton;
    //名前ウインドウの背景
    [SerializeField] public GameObject NameWindowBg;
    //名前表示ラベル
    [SerializeField] public UILabel NameLabel;
    //戦闘力ラベル
    [SerializeField] private UILabel BattlePointLabel;
    //戦闘力タイトルラベル
    [SerializeField] private UILabel BattlePointTitleLabel;
    //ランクのテクスチャ
    [SerializeField] public UITexture RankTexture;
    //王国紋章のテクスチャ
    [SerializeField] public UITexture EmblemTexture;
    //バックボタン
    [SerializeField]
    public UIButton BackButton;
    [SerializeField]
    public UILabel BackButtonLabel;
    [SerializeField]
    public UILabel BackButtonTitleLabel;
    //ルピーラベル
    [SerializeField]
    public UILabel RupyLabel;
    //クリスタルラベル
    [SerializeField]
    public UILabel CrystalLabel;

    void Awake()
    {
        TitleObject.SetActive(true);
        NameWindowObject.SetActive(false);
    }

    void OnDestroy()
    {
        UIManager.GetInstance().m_CrystalLabelList.Remove(CrystalLabel);
        UIManager.GetInstance().m_RupyLabelList.Remove(RupyLabel);
    }

    /// <summary>
    /// The back button and the title share one flag; the name window is left as it is.
    /// </summary>
    public void SetBackButtonActive(bool inActive)
    {
        BackButton.gameObject.SetActive(inActive);
        TitleObject.SetActive(inActive);
    }
    /// <summary>
    /// 名前表示ウィンドウへの切り替え
    /// </summary>
    public void ChangeNameWindowMode()
    {
        NameWindowObject.SetActive(true);
        BackButton.gameObject.SetActive(false);
        TitleObject.SetActive(false);
    }
    /// <summary>
    /// 戦闘力の更新
    /// </summary>
    /// <param name="inBattlePoint"></param>
    /// <param name="inIsMaster"></param>
    public void SetBattlePoint(int inBattlePoint, bool inIsMaster)
    {
        // An int's default ToString has no digit grouping, so 12345 shows as 12345.
        BattlePointLabel.text = inBattlePoint.ToString();
        //自分のページを表示してしているか
        if (inIsMaster)
        {
            BattlePointTitleLabel.text = Wizard.Data.SystemText.Get("Common_0151");
        }
        else
        {
            BattlePointTitleLabel.text = Wizard.Data.SystemText.Get("Common_0150");
        }
    }

    /// <summary>
    /// アクティブ設定を行う
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActiveBattlePoint(bool isActive)
    {
        // Hides or shows both labels together and leaves whatever text SetBattlePoint last set.
        this.BattlePointLabel.gameObject.SetActive(isActive);
        this.BattlePointTitleLabel.gameObject.SetActive(isActive);
    }
}
