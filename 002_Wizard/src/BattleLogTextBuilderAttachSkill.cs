/*
 * Base for the attach-skill log builders: each subclass implements BuildTextAttachSkill and
 * assembles its line from the static helpers here. The helpers read a SkillBase's target filter,
 * preprocesses, timing handlers, select filter and option values, and turn them into system text
 * or number strings. Every helper returns an empty string rather than null when nothing matches,
 * so subclasses can pass the results straight into the format call.
 */
using System.Linq;
using UnityEngine;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public abstract class BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">Attachしているスキル</param>
    /// <returns>構築したログ文言</returns>
    public abstract string BuildTextAttachSkill(SkillBase attachedSkill);

    /// <summary>
    /// 発動対象のログ文言を作成する
    /// </summary>
    /// <param name="skill">Skill.</param>
    protected static string _GetSkillTarget(SkillBase skill)
    {
        // The checks run top to bottom and the first matching filter type wins. A filter class
        // that derives from one tested earlier therefore gets the earlier text, so place more
        // specific types above their bases when adding cases.
        if (skill.ApplyingTargetFilter is SkillTargetBeAttackedFilter)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0063");
        }
        else if (skill.ApplyingTargetFilter is SkillTargetAttackerFilter)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0101");
        }
        else if (skill.ApplyingTargetFilter is SkillTargetFightTargetFilter)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0103");
        }
        else if (skill.ApplyingTargetFilter is SkillTargetSelfFilter)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0064");
        }
        else if (skill.ApplyingTargetFilter is SkillTargetSkillDrewCardFilter)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0065");
        }
        else if((skill.ApplyingTargetFilter is SkillTargetHandOtherSelfFilter) ||
                (skill.ApplyingTargetFilter is SkillTargetHandFilter))
        {
            return Wizard.Data.SystemText.Get("BattleLog_0082");
        }
        else if (skill.ApplyingTargetFilter is SkillTargetDeckFilter)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0083");
        }
        else if (skill.ApplyingTargetFilter is SkillTargetSummonedCardFilter)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0093");
        }
        else if (skill.ApplyingTargetFilter is SkillTargetInPlayFilter)
        {
            // For in-play targets, the first card filter that is a SkillClassFilter decides the
            // text from the player filter: self gives BattleLog_0003 and opponent gives
            // BattleLog_0004. If the player filter is neither, the loop keeps scanning later
            // entries and the method ends with an empty string.
            for (int index = 0, maxCount = skill.ApplyCardFilterList.Count
                ; index < maxCount
                ; ++index)
            {
                if (skill.ApplyCardFilterList[index] is SkillClassFilter)
                {
                    if (skill.ApplyBattlePlayerFilter is SelfBattlePlayerFilter)
                    {
                        return Wizard.Data.SystemText.Get("BattleLog_0003");
                    }
                    else if (skill.ApplyBattlePlayerFilter is OpponentBattlePlayerFilter)
                    {
                        return Wizard.Data.SystemText.Get("BattleLog_0004");
                    }
                }
            }

            return string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// 効果時間のログ文言を作成する
    /// </summary>
    protected static string _GetSkillPeriod(SkillBase skill)
    {
        // Only the presence of a SkillPreprocessInPlayPeriodOfTime matters; its settings do not
        // change the text.
        SkillPreprocessInPlayPeriodOfTime preProcess =
            skill.PreprocessList.FirstOrDefault((pre) => pre is SkillPreprocessInPlayPeriodOfTime)
            as SkillPreprocessInPlayPeriodOfTime;

        if (preProcess != null)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0091");
        }

        return string.Empty;
    }

    /// <summary>
    /// 発動条件(タイミング)のログ文言を作成する
    /// </summary>
    /// <param name="skill">Skill.</param>
    protected static string _GetSkillTiming(SkillBase skill)
    {
        // Handlers are checked in a fixed priority, so a skill with both a destroy and a turn-end
        // handler reports only the destroy timing.
        if (skill.OnWhenDestroyStart != null)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0066");
        }
        else if (skill.OnBeforeAttackStart != null)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0067");
        }
        else if (skill.OnWhenFightStart != null)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0102");
        }
        else if (skill.OnSelfTurnStartStart != null)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0068");
        }
        else if (skill.OnSelfTurnEndStart != null)
        {
            return Wizard.Data.SystemText.Get("BattleLog_0069");
        }
        else if (skill.OnWhenSummonOtherStart != null)
        {
            // A summon-other timing gives text only when the player filter is the self one; any
            // other player filter yields an empty string.
            if (skill.ApplyBattlePlayerFilter is SelfBattlePlayerFilter)
            {
                return Wizard.Data.SystemText.Get("BattleLog_0092");
            }
            else
            {
                return string.Empty;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 対象の数のログ文言を作成する
    /// </summary>
    /// <param name="skill">Skill.</param>
    protected static string _GetSkillTargetCount(SkillBase skill)
    {
        // The count comes from the select filter evaluated against the skill's options. Without a
        // select filter the count is left empty.
        if (skill.ApplySelectFilter != null)
        {
            return skill.ApplySelectFilter.CalcCount(skill.OptionValue).ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// 変更するコスト値を取得する
    /// </summary>
    /// <param name="skill">Skill.</param>
    protected static string _GetSkillOptionSetCost(SkillBase skill)
    {
        // int.MinValue marks a missing set option, so an absent option yields an empty string. A
        // stored value equal to int.MinValue would print as empty too.
        var cost = skill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.set, int.MinValue);
        if (cost != int.MinValue)
        {
            return cost.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// ダメージ値を取得する
    /// </summary>
    /// <param name="skill">Skill.</param>
    protected static string _GetSkillOptionDamage(SkillBase skill)
    {
        // Missing damage reads as 0, and negative values are raised to 0: a damage option of -3
        // prints "0", and one of 4 prints "4".
        return Mathf.Max(
            0,
            skill.OptionValue.GetInt(
                SkillFilterCreator.ContentKeyword.damage,
                0
            )
        ).ToString();
    }

    /// <summary>
    /// 攻撃力上昇倍率を取得する
    /// </summary>
    /// <param name="skill">Skill.</param>
    protected static string _GetSkillOptionMultiplyOffense(SkillBase skill)
    {
        // A missing multiply_offense option reads as 1, so the log then shows a multiplier of 1.
        return skill.OptionValue.GetInt(
            SkillFilterCreator.ContentKeyword.multiply_offense,
            1
        ).ToString();
    }

    /// <summary>
    /// 体力上昇倍率を取得する
    /// </summary>
    /// <param name="skill">Skill.</param>
    protected static string _GetSkillOptionMultiplyLife(SkillBase skill)
    {
        // The same default of 1 applies when multiply_life is absent.
        return skill.OptionValue.GetInt(
            SkillFilterCreator.ContentKeyword.multiply_life,
            1
        ).ToString();
    }
}
