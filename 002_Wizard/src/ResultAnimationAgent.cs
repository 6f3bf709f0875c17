/*
 * Base class for the result-screen coroutines: it holds the battle camera and builds reward
 * dialogs. ShowRewardDialog opens the first-clear dialog if there is one and, when that closes,
 * opens the story and mission dialog; without first-clear rewards it opens the story and mission
 * dialog directly. The last dialog shown hands off to battleResultControl.RewardCheck, and
 * isRewardWait is set whenever any dialog opens, which subclasses poll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard;

public class ResultAnimationAgent : MonoBehaviour
{
    /// <summary>
    /// Set through SetBattleCamera and read by subclasses in RunUI.
    /// </summary>
    protected BattleCamera m_BattleCamera;

    /// <summary>
    /// カメラのセット
    /// </summary>
    public void SetBattleCamera(BattleCamera battleCamera)
    {
        m_BattleCamera = battleCamera;
    }

    /// <summary>
    /// リザルト結果表示
    /// </summary>
    /// <returns>演出処理</returns>
    public virtual IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        // The base sequence is empty and ends on its first step.
        yield break;
    }

    /// <summary>
    /// 報酬ダイアログ表示
    /// </summary>
    /// <param name="battleResultControl">battleResultControl</param>
    /// <param name="addStoryReward"> ストーリー報酬を加えるかどうか
    /// バトル結果にストーリー進行の情報が含まれていなくても道中消滅などのストーリー進行報酬を
    /// 加えるなら追加報酬として処理を入れる
    /// </param>
    /// <returns>報酬表示の正否</returns>
    protected bool ShowRewardDialog(BattleResultNewControl battleResultControl, bool addStoryReward = false)
    {
        // Spectated battles never show reward dialogs and never set isRewardWait.
        if (GameMgr.GetIns().IsWatchBattle)
        {
            return false;
        }

        var reward = HandleVictoryRewards(battleResultControl);
        if (reward != null)
        {
            // 初回勝利情報があるなら表示した後に処理を検討
            reward._dialog.OnClose = () =>
            {
                // The second dialog is built only when the first one closes, so the two never
                // appear together; it then chains to RewardCheck, or RewardCheck runs at once if
                // there is nothing more to show.
                var missionReward = HandleStoryAndMissionRewards(battleResultControl, addStoryReward);
                if (missionReward != null)
                {
                    missionReward._dialog.OnClose = battleResultControl.RewardCheck;
                }
                else
                {
                    battleResultControl.RewardCheck();
                }
            };
        }
        else
        {
            reward = HandleStoryAndMissionRewards(battleResultControl, addStoryReward);
            if (reward != null)
            {
                reward._dialog.OnClose = battleResultControl.RewardCheck;
            }
        }

        if (reward != null)
        {
            // Callers wait on this flag, which is set only when a dialog was actually created.
            battleResultControl.isRewardWait = true;
        }

        return reward != null;
    }

    /// <summary>
    /// 初回クリア報酬の表示
    /// </summary>
    /// <param name="battleResultControl">battleResultControl</param>
    /// <returns>報酬表示の正否</returns>
    private DialogReward HandleVictoryRewards(BattleResultNewControl battleResultControl)
    {
        DialogReward reward = null;
        // A missing ResultReporter is treated the same as an empty reward list.
        var rw = battleResultControl.ResultReporter != null ? battleResultControl.ResultReporter.VictoryRewards : null;

        if (rw != null && rw.Count > 0)
        {
            // Money totals are updated before the dialog is built.
            ReceiveReward.updateAllMoney(rw);
            Wizard.SystemText sText = Wizard.Data.SystemText;
            reward = CreateDialogContent(sText.Get("Battle_0477")); // 初回クリアボーナス！
            for (int i = 0; i < rw.Count; i++)
            {
                reward._reward.AddReward(rw[i]);
                // Each reward with a message replaces the title, so the last one wins: with three
                // rewards where the second and third carry messages, the third one's message
                // becomes the title.
                if (!string.IsNullOrEmpty(rw[i].reward_message))
                {
                    reward._dialog.SetTitleLabel(rw[i].reward_message);
                }
            }
            // Called once, after all rewards are added.
            reward._reward.EndCreate();
        }

        return reward;
    }

    /// <summary>
    /// 報酬の表示(ストーリー報酬 / ミッション報酬)
    /// </summary>
    /// <param name="battleResultControl">battleResultControl</param>
    /// <param name="addStoryReward"> ストーリー報酬を加えるかどうか
    /// バトル結果にストーリー進行の情報が含まれていなくても道中消滅などのストーリー進行報酬を
    /// 加えるなら追加報酬として処理を入れる
    /// </param>
    /// <returns>報酬表示の正否</returns>
    private DialogReward HandleStoryAndMissionRewards(BattleResultNewControl battleResultControl, bool addStoryReward = false)
    {
        // The story reward needs both the caller's opt-in and StoryClearFlagBefore equal to 0.
        DialogReward reward = null;

        // 初回ストーリー報酬情報
        if (addStoryReward && battleResultControl.StoryClearFlagBefore == 0)
        {
            Wizard.SystemText sText = Wizard.Data.SystemText;
            reward = CreateDialogContent(sText.Get("Story_0029")); // ストーリー報酬！
            reward._reward.AddStoryReward();
        }

        // ミッション報酬情報
        var rw = battleResultControl.ResultReporter != null ? battleResultControl.ResultReporter.MissionRewards : null;

        if (rw != null && rw.Count > 0)
        {
            ReceiveReward.updateAllMoney(rw);
            // Mission rewards join the story dialog when one exists; otherwise a new dialog with
            // the same title is made for them.
            if (reward == null)
            {
                Wizard.SystemText sText = Wizard.Data.SystemText;
                reward = CreateDialogContent(sText.Get("Story_0029")); // ストーリー報酬！
            }
            for (int i = 0; i < rw.Count; i++)
            {
                reward._reward.AddReward(rw[i]);
            }
        }

        // EndCreate runs once, and only if at least one section was added.
        if (reward != null)
        {
            reward._reward.EndCreate();
        }

        return reward;
    }

    /// <summary>
    /// 報酬情報表示用のダイアログ創成
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <returns>ダイアログ情報</returns>
    private DialogReward CreateDialogContent(string title)
    {
        // Creates a medium close dialog with a single OK button and attaches a reward-list prefab
        // instance as its child, returning both as a pair.
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(title);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        // The RewardBase is taken from the new child, so the prefab must carry one.
        var reward = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();

        return new DialogReward(dialog, reward);
    }

    /// <summary>
    /// Keeps a dialog together with its reward content so callers can fill the content and set
    /// OnClose on the dialog.
    /// </summary>
    private class DialogReward
    {
        // 表示中のダイアログ情報
        public DialogBase _dialog;

        // 報酬情報
        public RewardBase _reward;

        public DialogReward(DialogBase dia, RewardBase reward)
        {
            _dialog = dia;
            _reward = reward;
        }
    }
}
