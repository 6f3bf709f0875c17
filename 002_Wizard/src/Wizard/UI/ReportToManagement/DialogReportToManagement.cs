/*
 * Runs the body of the report dialog. Start links the ReportType toggles and the ReportDetail
 * input to callbacks that store the chosen type and the text. Init must supply the root dialog and
 * the battle id before confirming. The confirm button checks three things, each with its own error
 * dialog: 10 minutes since the last stored report, a type and text present, and no more than 500
 * characters. It then opens a confirmation dialog that sends a BattleReportTask. When that
 * finishes, the time is stored, a completion dialog opens, and the root dialog closes.
 */
using System;
using UnityEngine;
using Cute;
using Wizard.ErrorDialog;

namespace Wizard.UI.ReportToManagement
{
// Wizard.UI.Dialog (a namespace) would hide the error dialog's Dialog here.
using Dialog = Wizard.ErrorDialog.Dialog;

/// <summary>
/// 運営に問題報告をするダイアログの本体
/// </summary>
public class DialogReportToManagement : MonoBehaviour
{
    /// <summary>与えられる報告可能までのインターバル</summary>
    const int REPORTABLE_INTERVAL_MIN = 10;
    /// <summary>
    /// ReportType sends values that start at 1, so -1 means no toggle has been chosen yet.
    /// </summary>
    const int UNSET_REPORT_TYPE = -1;
    
    /// <summary>battleIdがセットされていないときの値</summary>
    public const long UNSET_BATTLE_ID = -1;

    [SerializeField]
    ReportType _reportTypeComp;
    [SerializeField]
    ReportDetail _reportDetailComp;
    [SerializeField]
    UISlider _scrollBar;
    
    DialogBase _rootDialog;
    long _battleId;

    int _selectedReportType = UNSET_REPORT_TYPE;
    string _inputtedReportDetail;

    void Start()
    {
        _reportTypeComp.AddSelectCallback(ReportTypeSelectCallback);
        _reportDetailComp.AddChangeCallback(ReportDetailChangeCallback);
        _reportDetailComp.AddSelectCallback(ReportDetailSelectCallback);
    }

    void ReportTypeSelectCallback(int selectType)
    {
        GameMgr mgr = GameMgr.GetIns();
        mgr.GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

        //選択中のToggleにより、運営への報告時に渡すenum intが決まる
        _selectedReportType = selectType;
    }

    void ReportDetailChangeCallback(string inputDetail)
    {
        _inputtedReportDetail = inputDetail;
    }

    void ReportDetailSelectCallback()
    {
        // Moves the scroll bar to its end when the text input is selected.
        _scrollBar.value = 1;
    }

    /// <summary>
    /// 報告ダイアログを表示したリザルトの一つ前に開いていたダイアログを渡す
    /// </summary>
    /// <param name="rootDialog">Root dialog.</param>
    public void Init(DialogBase rootDialog, long battleId)
    {
        _rootDialog = rootDialog;
        _battleId = battleId;
    }

    /// <summary>
    /// 報告する
    /// </summary>
    public void OnPushConfirmButton()
    {
        string datetime = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_REPORT_DATETIME);
        // The stored string is the one OnReportFinished writes with DateTime.Now.ToString().
        DateTime lastReportTime = DateTime.Parse(datetime);

        //前回の報告から10分以内ならエラー
        DateTime reportableTime = DateTime.Now;
        // Example: a last report at 10:00 and a click at 10:07 gives 7 minutes, which is under 10,
        // so error dialog 1251 opens.
        TimeSpan diffTime = reportableTime - lastReportTime;
        if(diffTime.TotalMinutes < REPORTABLE_INTERVAL_MIN)
        {
            Dialog.Create(1251);
            return;
        }

        //報告タイプと詳細のバリデート
        if(_selectedReportType == UNSET_REPORT_TYPE || string.IsNullOrEmpty(_inputtedReportDetail))
        {
            Dialog.Create(1252);
            return;
        }
        //詳細文字数オーバーだったらエラー
        if(500 < _inputtedReportDetail.Length)
        {
            Dialog.Create(1253);
            return;
        }

        SystemText st = Data.SystemText;

        //確認ダイアログを開く
        DialogBase confirmDialog = UIManager.GetInstance().CreateDialogClose();
        // Five above the root dialog, so the confirmation draws on top of it.
        confirmDialog.SetPanelDepth(_rootDialog.GetPanelDepth() + 5);
        confirmDialog.SetTitleLabel(st.Get("Con_Management_002_Title"));
        confirmDialog.SetText(st.Get("Con_Management_006_Body"));
        confirmDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        confirmDialog.SetButtonText(st.Get("Con_Management_004_Button"));
        // Only the first (blue) button sends the report; type and text are read when it is
        // pressed.
        confirmDialog.onPushButton1 = () =>
        {
            var task = new BattleReportTask();
            task.SetParameter(_battleId, _selectedReportType, _inputtedReportDetail);

            StartCoroutine(Toolbox.NetworkManager.Connect(task, OnReportFinished, null, null, true, false, true));
        };
    }

    /// <summary>
    /// The result code is not read; the time stored here starts the next 10-minute wait.
    /// </summary>
    void OnReportFinished(NetworkTask.ResultCode error)
    {
        // ローカルで保持しているのは報告時間。
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_REPORT_DATETIME, DateTime.Now.ToString());

        //報告確認ダイアログを開く
        SystemText st = Data.SystemText;
        DialogBase d = UIManager.GetInstance().CreateDialogClose();
        d.SetTitleLabel(st.Get("Con_Management_003_Title"));
        d.SetText(st.Get("Con_Management_007_Body"));
        d.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

        //このダイアログを閉じる
        _rootDialog.Close();

        //バトル終了後の報告なら最後のログを送る
        if(_battleId != UNSET_BATTLE_ID)
        {
            // Only for a report tied to a battle, that is, when Init received an id other than
            // UNSET_BATTLE_ID.
            LocalLog.SendLastTraceLog(() =>
            {
                //do nothing
            });
        }
    }
}
}
