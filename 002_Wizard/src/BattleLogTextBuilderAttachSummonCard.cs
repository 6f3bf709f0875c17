/*
 * Fills the BattleLog_0099 system text with the timing, target and count texts, in that order. The
 * count is empty when the skill has no select filter, and timing or target are empty when no known
 * case matches.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachSummonCard : BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">対象となるAttachされているスキル</param>
    /// <returns>構築したログ文言</returns>
    public override string BuildTextAttachSkill(SkillBase attachedSkill)
    {
        string timing = _GetSkillTiming(attachedSkill);
        string target = _GetSkillTarget(attachedSkill);
        string count = _GetSkillTargetCount(attachedSkill);

        return Wizard.Data.SystemText.Get("BattleLog_0099"
                                , timing
                                , target
                                , count
        );
    }
}
