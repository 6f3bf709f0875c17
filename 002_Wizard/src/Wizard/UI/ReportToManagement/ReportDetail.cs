/*
 * Wraps the report text input. It keeps a character counter up to date and lets other components
 * register change and select callbacks. Awake uses EventDelegate.Set, which replaces the input's
 * existing handlers with the counter update and an empty select handler. The Add methods append,
 * so callbacks registered later, as DialogReportToManagement does in Start, run after the counter.
 */
using System;
using UnityEngine;
using Cute;

namespace Wizard.UI.ReportToManagement
{
/// <summary>
/// 問題詳細のインプット
/// </summary>
public class ReportDetail : MonoBehaviour
{
    public const int MAX_INPUT_LENGTH = 500;

    [SerializeField]
    UIInputWizard _input;
    [SerializeField]
    UILabel _nowInputLengthLabel;
    [SerializeField]
    UILabel _maxInputLengthLabel;

    void Awake()
    {
        // The counter starts at 0, which shows red.
        SetNowInputLengthText(0);

        EventDelegate.Set(_input.onChange, () =>
        {
            SetNowInputLengthText(_input.value.Length);
        });

        EventDelegate.Set(_input.onSelect, () =>
        {
        });
    }

    /// <summary>
    /// 入力テキストが変化した時のコールバックを追加する
    /// </summary>
    /// <param name="onChange">On change.</param>
    public void AddChangeCallback(StringDelegate onChange)
    {
        EventDelegate.Add(_input.onChange, () =>
        {
            // Passes the full current text, not only the change.
            onChange(_input.value);
        });
    }

    /// <summary>
    /// インプットがセレクトされたら呼ばれるコールバック
    /// ReportToManagement側において、スクロールバーを最大に移動させる
    /// </summary>
    /// <param name="onSelect">On select.</param>
    public void AddSelectCallback(Action onSelect)
    {
        EventDelegate.Add(_input.onSelect, () =>
        {
            onSelect();
        });
    }

    void SetNowInputLengthText(int length)
    {
        _nowInputLengthLabel.text = length.ToString();

        //0文字以下かMAXオーバーは赤く表示する
        bool isOverLength = length <= 0 || MAX_INPUT_LENGTH < length;
        Color textColor = isOverLength ? LabelDefine.TEXT_COLOR_RED : LabelDefine.TEXT_COLOR_NORMAL;
        _nowInputLengthLabel.color = textColor;
    }

    public delegate void StringDelegate(string inputText);
}
}
