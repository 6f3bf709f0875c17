/*
 * Fills the BattleLog_0090 system text with five pieces: period, timing, target, attack multiplier
 * and life multiplier. The argument order here must match the placeholders of that entry. The
 * period is empty unless the skill has an in-play period preprocess, and each multiplier defaults
 * to 1 when its option is absent.
 */
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachPowerUp : BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">対象となるAttachされているスキル</param>
    /// <returns>構築したログ文言</returns>
    public override string BuildTextAttachSkill(SkillBase attachedSkill)
    {
        string period = _GetSkillPeriod(attachedSkill);
        string timing = _GetSkillTiming(attachedSkill);
        string target = _GetSkillTarget(attachedSkill);
        string offense = _GetSkillOptionMultiplyOffense(attachedSkill);
        string life = _GetSkillOptionMultiplyLife(attachedSkill);

        return Wizard.Data.SystemText.Get("BattleLog_0090"
                                , period
                                , timing
                                , target
                                , offense
                                , life
        );
    }
}
