using UnityEngine;

/// <summary>
/// クエスト画面関連の基底クラス
/// </summary>
public class MissionBase : MonoBehaviour
{
    /// <summary>
    /// クエスト一覧用スクロール
    /// </summary>
    [SerializeField]
    public UIScrollView MissionScrollView;

    /// <summary>
    /// リスト項目のオブジェクト
    /// </summary>
    [SerializeField]
    public NguiObjs ListItemObjs;
}
