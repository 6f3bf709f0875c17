/*
 * Steps run on the title screen. Each step is begun with Start and then reports its outcome
 * through IsFinished and IsCanceled. The two agreement steps show a web view with agree and cancel
 * buttons. Agreeing sends an accept request in a coroutine, and the step counts as finished once
 * the player's stored agreement state reads Agreed. BattleRecovery uses the server's recovery
 * status and a local recovery file to decide whether to ask the player, abort on the server or
 * finish at once, and it records the result in UIManager's recovery flags.
 */
using Cute;
using Wizard.Battle.Recovery;
using static Wizard.Data;

namespace Wizard.Title {
    interface ITitleProc
    {
        bool IsFinished { get; }

        bool IsCanceled { get; }

        void Start();
    }

    public class PrivacyPolicyAgreement : ITitleProc
    {
        private readonly UnityEngine.MonoBehaviour _coroutineObj;

        public PrivacyPolicyAgreement(UnityEngine.MonoBehaviour coroutineObj)
        {
            _coroutineObj = coroutineObj;
        }
        
        /// <summary>
        /// Pressing agree does not finish the step on its own: the result only flips once
        /// PlayerStaticData's agreement state is changed to Agreed.
        /// </summary>
        public bool IsFinished { get { return PlayerStaticData._privacyPolicyAgreementState == PlayerStaticData.AgreementState.Agreed; } }

        /// <summary>
        /// Only Cancel sets this, and nothing here resets it.
        /// </summary>
        public bool IsCanceled { get; private set; }

        public void Start() {

            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.PRIVACY_POLICY,
                dialog => {

                    var systemText = Wizard.Data.SystemText;
                    // 「同意する」「キャンセル」の2ボタン表記に
                    dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
                    dialog.SetButtonText(systemText.Get("Title_0022"), systemText.Get("Title_0023"));

                    // 「同意する」ボタンが押下された時の処理
                    dialog.onPushButton1 = () =>
                    {

                        var task = new AcceptAgreementTask();
                        task.SetParameter(AcceptAgreementTask.Type.PrivacyPolicy);

                        // 非同期処理で、規約への同意タスクを呼ぶ
                        _coroutineObj.StartCoroutine(
                            NetworkManager.Connect(task, null, null, null, true));

                    };

                    // 「キャンセル」ボタンが押下された時の処理
                    dialog.onPushButton2 = () => Cancel();

                    // ダイアログの×ボタンが押下された時(表示されていない)の処理
                    dialog.onCloseWithoutSelect = () => Cancel();

                }, null);
        }

        private void Cancel()
        {
            IsCanceled = true;
        }
    }

    public class TOSAgreement : ITitleProc
    {
        private readonly UnityEngine.MonoBehaviour _coroutineObj;

        public TOSAgreement(UnityEngine.MonoBehaviour coroutineObj)
        {
            _coroutineObj = coroutineObj;
        }
        
        /// <summary>
        /// Like the privacy step, this reads the stored terms-of-service state, not the dialog.
        /// </summary>
        public bool IsFinished { get { return PlayerStaticData._tosAgreementState == PlayerStaticData.AgreementState.Agreed; } }

        public bool IsCanceled { get; private set; }

        public void Start() {

            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.TOS,
                dialog => {
					
                    var systemText = Wizard.Data.SystemText;
                    // 「同意する」「キャンセル」の2ボタン表記に
                    dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
                    dialog.SetButtonText(systemText.Get("Title_0022"), systemText.Get("Title_0023"));

                    dialog.onPushButton1 = () => {

                        var task = new AcceptAgreementTask();
                        task.SetParameter(AcceptAgreementTask.Type.TOS);

                        // 非同期処理する
                        _coroutineObj.StartCoroutine(
                            NetworkManager.Connect(task, null, null, null, true));

                    };

                    dialog.onPushButton2 = () => Cancel();
                    dialog.onCloseWithoutSelect = () => Cancel();

                }, null);
        }

        private void Cancel()
        {
            IsCanceled = true;
        }
    }

    public class BattleRecovery : ITitleProc
    {
        /// <summary>
        /// Set only when a path reaches a final outcome. A dialog that is still waiting keeps it
        /// false.
        /// </summary>
        private bool _isFinished;

        public BattleRecovery(){}
        
        public bool IsFinished
        {
            get { return _isFinished; }
        }

        public bool IsCanceled { get; private set; }
        
        public void Start(){

            // Status 1 asks the player. The first button fetches recovery data from the server,
            // and the second aborts the battle there.
            if (Data.Load.data.battle_recovery_status == 1)
            {

                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
                dialog.SetSize(DialogBase.Size.S);
                dialog.SetText( Wizard.Data.SystemText.Get("Title_0019"), false);
                dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetButtonText(Data.SystemText.Get("Title_0020"), Data.SystemText.Get("Title_0021"));

                dialog.onPushButton1 = StartGetRecoveryData;
                dialog.onPushButton2 = RecoveryRetire;
                // Closing without a choice marks the step canceled but leaves it unfinished and
                // leaves the file and flags untouched.
                dialog.onCloseWithoutSelect = () => { IsCanceled = true; };
            }
            else if (Data.Load.data.battle_recovery_status == 2)
            {
                // Status 2 aborts on the server without asking.
                RecoveryRetire();
            }
            else if (RecoveryRecordManagerBase.IsExistsSingleRecoveryFile())
            {
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
                dialog.SetText(Wizard.Data.SystemText.Get("Title_0019"), false);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetButtonText(Data.SystemText.Get("Title_0020"), Data.SystemText.Get("Title_0021"));

                dialog.onPushButton1 = Recovery;
                dialog.onPushButton2 = Cancel;
                dialog.onCloseWithoutSelect = () => { IsCanceled = true; };
            }
            else
            {

                // Nothing to resume: any leftover file is removed and the step finishes right
                // away, inside Start.
                RecoveryRecordManagerBase.DeleteRecoveryFile();
                UIManager.GetInstance().isBattleRecovery = false;
                _isFinished = true;
            }
        }

        private void StartGetRecoveryData()
        {
            var task = new RecoveryTask();
            task.SetParameter();
            // A battle that is gone (no recovery data) is not resumed: the title goes on as after Cancel.
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, r => { if (Data.BattleRecoveryInfo != null) { Recovery(); } else { Cancel(); } }, null, null, true));
        }

        private void RecoveryRetire()
        {
            var task = new AbortRecoveryTask();
            task.SetParameter();
            // Whatever the response holds, the local file is deleted and the step finishes. Only a
            // non-null BattleRecoveryInfo sets both the retire flag and the recovery flag.
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, r =>
            {
                if (Data.BattleRecoveryInfo != null)
                {
                    UIManager.GetInstance().isRecoveryRetire = true;
                    UIManager.GetInstance().isBattleRecovery = true;
                }
                else
                {
                    UIManager.GetInstance().isBattleRecovery = false;
                }

                RecoveryRecordManagerBase.DeleteRecoveryFile();

                _isFinished = true;
            }, null, null, true));
        }

        /// <summary>
        /// Keeps the local recovery file, so the resumed battle can read it.
        /// </summary>
        private void Recovery()
        {
            UIManager.GetInstance().isBattleRecovery = true;
            _isFinished = true;
        }

        /// <summary>
        /// Declining ends the step as finished, not canceled. For example, status 0 with a local
        /// file present, followed by a press on the second button, clears the flag, deletes the
        /// file and sets _isFinished, while IsCanceled stays false.
        /// </summary>
        private void Cancel()
        {
            UIManager.GetInstance().isBattleRecovery = false;
            RecoveryRecordManagerBase.DeleteRecoveryFile();
            _isFinished = true;
        }
    }
}
