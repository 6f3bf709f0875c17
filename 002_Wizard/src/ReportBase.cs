using UnityEngine;

/// <summary>
/// 「レポート機能」画面の基底クラス
/// </summary>
public class ReportBase : MonoBehaviour
{
    /// <summary>
    /// レポート機能のタイトルテキスト
    /// </summary>
    [SerializeField]
    public UILabel ReportTitleLabel;

    /// <summary>
    /// ボタンに表示するオブジェクト
    /// </summary>
    [SerializeField]
    public NguiObjs[] ReportOptionObjs;
}
