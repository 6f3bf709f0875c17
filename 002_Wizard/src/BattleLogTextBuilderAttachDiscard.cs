/*
 * Fills the BattleLog_0094 system text with only the timing text. That text is empty when the
 * skill has none of the timing handlers the base class checks.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachDiscard : BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">対象となるAttachされているスキル</param>
    /// <returns>構築したログ文言</returns>
    public override string BuildTextAttachSkill(SkillBase attachedSkill)
    {
        var timing = _GetSkillTiming(attachedSkill);

        return Wizard.Data.SystemText.Get("BattleLog_0094"
                                , timing
        );
    }
}
