/*
 * Builds one log line per distinct summoned card name and joins them. Skills that carry a
 * random_count or repeat_count option produce no text at all. The names come from one of three
 * sources in priority order: a self target gives a single BattleLog_0095 entry, then a
 * summon_token option parsed into token IDs, then the skill parameter's TokenIds. Each line fills
 * BattleLog_0058 with the timing, the name and its count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
/// <summary>
/// 対象となるスキルにAttachSkillしているかのログ文言を構築するクラス
/// </summary>
public class BattleLogTextBuilderAttachSummonToken : BattleLogTextBuilderAttachSkill
{
    /// <summary>
    /// 引数としてもらったトークンIDのサモン情報を辞書にする
    /// </summary>
    /// <returns>トークンのサモン情報を入れた辞書</returns>
    /// <param name="tokenIds">トークンID</param>
    private Dictionary<string, int> CreateSummonDicByTokenIDs(IEnumerable<int> tokenIds)
    {
        // Counts are keyed by card name, not by ID. IDs [5, 5, 7] with different names give {name
        // of 5: 2, name of 7: 1}, and two IDs that share a name merge into one entry.
        Dictionary<string, int> summonDic = new Dictionary<string, int>();
        string tokenName = string.Empty;
        foreach (int tokenId in tokenIds)
        {
            tokenName = Wizard.CardMaster.GetInstance().GetCardParameterFromId(tokenId).CardName;
            if (!summonDic.ContainsKey(tokenName))
            {
                summonDic.Add(tokenName, 0);
            }

            summonDic[tokenName]++;
        }

        return summonDic;
    }

    /// <summary>
    /// 呼出対象が自分自身のときのサモン情報を辞書にする
    /// </summary>
    /// <returns>自分自身のサモン情報をいれた辞書</returns>
    private Dictionary<string, int> CreateSummonDicBySelf()
    {
        return
            new Dictionary<string, int>()
            {
                { Wizard.Data.SystemText.Get("BattleLog_0095"), 1 }
            };
    }

    /// <summary>
    /// 対象となるスキルにAttachSkillしているかのログ文言を渡されたスキルを元に構築する
    /// </summary>
    /// <param name="attachedSkill">対象となるAttachされているスキル</param>
    /// <returns>構築したログ文言</returns>
    public override string BuildTextAttachSkill(SkillBase attachedSkill)
    {
        // -1 is the "option absent" value, so any other value, including 0, counts as present and
        // stops the build.
        int randomCount = attachedSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.random_count, -1);
        int repeatCount = attachedSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.repeat_count, -1);

        // ーラ対象なら 構築しない
        if((randomCount != -1) || (repeatCount != -1))
        {
            return string.Empty;
        }

        // 値の取得
        string timing = _GetSkillTiming(attachedSkill);
        // "_OPT_NULL_" is returned only when the summon_token option is missing, which is what the
        // comparison below tests.
        string summon_option = attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.summon_token, "_OPT_NULL_");
        Dictionary<string, int> summonDic = null;

        // Summoningするトークンの対象が自分だったら
        if (attachedSkill.ApplyingTargetFilter is SkillTargetSelfFilter)
        {
            summonDic = CreateSummonDicBySelf();
        }
        // Optionの指定がTokenにあったら
        else if (summon_option != "_OPT_NULL_")
        {
            summonDic = CreateSummonDicByTokenIDs(
                SkillOptionValue.ParseOptionTokenID(summon_option));
        }
        // 標準してTokenIdsの指定を見て
        else
        {
            summonDic = CreateSummonDicByTokenIDs(
                attachedSkill.SkillPrm.TokenIds
            );
        }

        // ログ分言の構築
        StringBuilder builder = new StringBuilder();
        // Lines are appended with no separator between them, and an empty dictionary yields an
        // empty string.
        foreach (var summon in summonDic)
        {
            builder.Append(
                Wizard.Data.SystemText.Get("BattleLog_0058"
                                , timing
                                , summon.Key
                                , summon.Value.ToString()
            ));
        }

        return builder.ToString();
    }
}
