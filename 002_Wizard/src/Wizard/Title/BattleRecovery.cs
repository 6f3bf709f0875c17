using Cute;
using Wizard.Battle.Recovery;

namespace Wizard.Title
{
    /// <summary>
    /// バトルレコード復活確認。
    /// A battle left unfinished (its record kept on this machine, and for a network battle the
    /// server still holding it) is offered to resume. Resuming fetches a network battle's state
    /// from the server and sets UIManager.isBattleRecovery, which NextSceneSwitcher turns into the
    /// battle; giving up tells the server and removes the record.
    /// </summary>
    public class BattleRecovery : ITitleProc
    {
        /// <summary>
        /// 終了判定。
        /// </summary>
        public bool IsFinished { get; private set; }

        /// <summary>
        /// キャンセル判定。
        /// </summary>
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// 開始する。
        /// </summary>
        public void Start()
        {
            DataMgr.BattleType type = RecoveryRecordManagerBase.GetRecoveryBattleType();
            bool isNetwork = DataMgr.IsNetworkBattleType(type);
            bool canResume = isNetwork
                ? Data.Load.data.battle_recovery_status != 0
                : type != DataMgr.BattleType.NONE && RecoveryRecordManagerBase.IsExistsSingleRecoveryFile();
            if (!canResume)
            {
                // The record of a battle the server has already ended is of no more use.
                if (isNetwork)
                {
                    RecoveryRecordManagerBase.DeleteRecoveryFile();
                }
                IsFinished = true;
                return;
            }

            SystemText text = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
            dialog.SetTitleLabel(text.Get("Title_0019"));
            dialog.SetButtonText(btn1: text.Get("Title_0020"), btn2: text.Get("Title_0021"), btn3: null);
            dialog.onPushButton1 += () => Resume(isNetwork);
            dialog.onPushButton2 += () => GiveUp(isNetwork);
        }

        private void Resume(bool isNetwork)
        {
            if (!isNetwork)
            {
                UIManager.GetInstance().isBattleRecovery = true;
                IsFinished = true;
                return;
            }
            var task = new RecoveryTask();
            task.SetParameter();
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, result =>
            {
                UIManager.GetInstance().isBattleRecovery = true;
                IsFinished = true;
            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
        }

        private void GiveUp(bool isNetwork)
        {
            RecoveryRecordManagerBase.DeleteRecoveryFile();
            Data.Load.data.battle_recovery_status = 0;
            if (!isNetwork)
            {
                IsFinished = true;
                return;
            }
            var task = new AbortRecoveryTask();
            task.SetParameter();
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, result =>
            {
                IsFinished = true;
            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
        }
    }
}
