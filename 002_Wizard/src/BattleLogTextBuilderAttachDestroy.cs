/*
 * Fills the BattleLog_0059 system text with the timing and target texts from the base class
 * helpers. Either one is an empty string when the skill matches none of the known cases.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachDestroy : BattleLogTextBuilderAttachSkill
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

        return Wizard.Data.SystemText.Get("BattleLog_0059"
                                , timing
                                , target
        );
    }
}
