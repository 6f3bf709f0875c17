/*
 * Fills the BattleLog_0062 system text with the target text and the set cost value. The cost is an
 * empty string when the skill has no set option, and the target is empty when no known filter
 * matches.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachCostChange : BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">対象となるAttachされているスキル</param>
    /// <returns>構築したログ文言</returns>
    public override string BuildTextAttachSkill(SkillBase attachedSkill)
    {
        string target = _GetSkillTarget(attachedSkill);
        string setSpell = _GetSkillOptionSetCost(attachedSkill);

        return Wizard.Data.SystemText.Get("BattleLog_0062"
                                , target
                                , setSpell
        );
    }
}
