/*
 * Shows only the reward dialogs and ends once they close; it plays no title animation and never
 * shows the next-scene selector.
 */
using System.Collections;

/// <summary>
/// バトルなしのストーリー報酬を表示するAgent
/// (遭遇時のストーリー報酬など)
/// </summary>
public class NoBattleStoryResultAnimationAgent : ResultAnimationAgent
{
    public NoBattleStoryResultAnimationAgent()
        : base()
    {

    }

    /// <summary>
    /// リザルトシーン演出
    /// </summary>
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        // Passing true lets a story reward appear when StoryClearFlagBefore is 0.
        if (ShowRewardDialog(battleResultControl, true))
        {
            // ストーリー報酬表示待ち
            while (battleResultControl.isRewardWait)
            {
                yield return null;
            }
        }
    }
}
