/*
 * Builds the log line for a skill that attaches another skill. It reads the skill option from the
 * attached skill and combines it with the skill's parameters to get build info. The owner card's
 * skill creator turns that info into the inner skill. The timing text and that inner skill's
 * attach text then fill the BattleLog_0100 entry.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachAttachSkill : BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">対象となるAttachされているスキル</param>
    /// <returns>構築したログ文言</returns>
    public override string BuildTextAttachSkill(SkillBase attachedSkill)
    {
        var param = attachedSkill.SkillPrm;
        var buildInfo = Skill_attach_skill.CreateAttachSkill(
            attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill, null)
            , param
        );

        // The creator is built from the owner card's own and opposing battle players, so the inner
        // skill is created from that card's side.
        SkillCreator creator = param.ownerCard.CreateSkillCreator(
            param.ownerCard.SelfBattlePlayer
            , param.ownerCard.OpponentBattlePlayer
            , param.resourceMgr
        );

        var attachSkill = creator.Create(buildInfo, null);

        var timing = _GetSkillTiming(attachedSkill);

        return Wizard.Data.SystemText.Get("BattleLog_0100"
            , timing
            , Wizard.Battle.UI.BattleLogUtility.BuildAttachSkillText(attachSkill)
        );
    }
}
