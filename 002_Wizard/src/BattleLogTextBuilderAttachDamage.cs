/*
 * Fills the BattleLog_0089 system text with the timing, target and damage texts, in that argument
 * order. The damage piece never goes below "0", because a negative or missing damage option is
 * shown as 0.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachDamage : BattleLogTextBuilderAttachSkill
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
        string damage = _GetSkillOptionDamage(attachedSkill);

        return Wizard.Data.SystemText.Get("BattleLog_0089"
                                , timing
                                , target
                                , damage
        );
    }
}
