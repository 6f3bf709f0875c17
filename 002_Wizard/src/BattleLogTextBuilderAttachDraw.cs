/*
 * Fills the BattleLog_0061 system text with the timing text and the count of selected targets. The
 * count is empty when the skill has no select filter.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachDraw : BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">対象となるAttachされているスキル</param>
    /// <returns>構築したログ文言</returns>
    public override string BuildTextAttachSkill(SkillBase attachedSkill)
    {
        string timing = _GetSkillTiming(attachedSkill);
        string count = _GetSkillTargetCount(attachedSkill);

        return Wizard.Data.SystemText.Get("BattleLog_0061"
                                , timing
                                , count
        );    }
}
