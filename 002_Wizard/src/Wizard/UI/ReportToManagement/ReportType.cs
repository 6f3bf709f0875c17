/*
 * Turns the toggle group into a whole-number report type. The toggle at index i in _choices sends
 * i+1 when it becomes checked, so the order of the array sets the value each toggle stands for.
 */
using UnityEngine;
using Cute;

namespace Wizard.UI.ReportToManagement
{
/// <summary>
/// 問題の種類をセレクトするトグル郡
/// 問題の種類とenum intの整合性を持たせるためのコンポーネント
/// </summary>
public class ReportType : MonoBehaviour
{
    [SerializeField]
    UIToggle[] _choices;

    /// <summary>
    /// 種類セレクト時に呼ばれるコールバックを追加する
    /// </summary>
    /// <param name="onSelect">On select.</param>
    public void AddSelectCallback(IntDelegate onSelect)
    {
        //チェック配列の中身 = toggleの順序配置ということに注意
        for(int i = 0; i < _choices.Length; i++)
        {
            //enumが1からなのでこう定義した
            int type = i + 1;
            // Both locals are declared inside the loop, so each lambda keeps its own toggle and
            // type: _choices[0] sends 1 and _choices[2] sends 3.
            UIToggle choice = _choices[i];

            EventDelegate.Add(choice.onChange, () =>
            {
                // onChange also fires when a toggle is unchecked; only the newly checked one
                // reports.
                if(choice.value)
                {
                    onSelect(type);
                }
            });
        }
    }

    public delegate void IntDelegate(int selectType);

}
}
