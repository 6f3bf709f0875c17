/*
 * Captures an affiliation-change skill's effect on a set of battle cards and turns it into a
 * parameter dictionary for sending. The constructor reads the card indexes, the skill's clan and
 * tribe, and the side of the first card. MakeSendData then emits only the parts that were set.
 * IsAffiliationChangeCard is the type check that decides whether a skill belongs here.
 */
using System.Collections.Generic;

/// <summary>
/// 「オーバーロードで所属変換カードの情報をGetしたアクション」格納するクラス
/// </summary>
public class RegisterAffiliationChangeCard : RegisterActionBase
{
    /// <summary>
    /// パラメータの情報
    /// </summary>
    public enum AffiliationParameter
    {
        idx,
        clan,
        tribe,
        isSelf,
    }

    /// <summary>
    /// Indexes of the target cards; cards whose Index is 0 are left out.
    /// </summary>
    private List<int> _index;
    private bool _isSelf;
    /// <summary>
    /// A value of -1 means no clan change and keeps the clan key out of the sent data; tribe works
    /// the same way.
    /// </summary>
    private int _clan = -1;
    private int _tribe = -1;


    public RegisterAffiliationChangeCard(List<BattleCardBase> cardList, SkillBase skill)
    {
        _index = new List<int>();
        cardList.ForEach(x => {if(x.Index != 0) _index.Add(x.Index);});

        // The as-cast gives null for any other skill type, so callers must pass a
        // Skill_change_affiliation, which IsAffiliationChangeCard checks.
        Skill_change_affiliation skillData = skill as Skill_change_affiliation;
        if (skillData.GetClanType() != CardBasePrm.ClanType.NONE)
        {

            _clan = (int)skillData.GetClanType();
        }
        if (skillData.GetTribeType() != CardBasePrm.TribeType.MAX)
        {

            _tribe = (int)skillData.GetTribeType();
        }
        // Only the first card decides the side, so the list must not be empty.
        _isSelf = cardList[0].IsPlayer;
    }

    public override Dictionary<string, object> MakeSendData()
    {
        Dictionary<string, object> _retryParam = new Dictionary<string, object>();

        if (isNotIndex == false)
        {
            if (_index.Count == 0)
            {
                // When indexes are required but every target was filtered out, null is returned
                // instead of a dictionary.
                return null;
            }

            _retryParam.Add(AffiliationParameter.idx.ToString(), _index);
        }

        if (_clan >= 0)
        {
            _retryParam.Add(AffiliationParameter.clan.ToString(), _clan);
        }

        if (_tribe >= 0)
        {
            _retryParam.Add(AffiliationParameter.tribe.ToString(), _tribe);
        }

        _retryParam.Add(AffiliationParameter.isSelf.ToString(), _isSelf ? 1 : 0);

        return _retryParam;
    }

    /// <summary>
    /// 所属変換アクション(raplace_bynameの機能があるスキル)」を判定する
    /// </summary>
    /// <returns><c>true</c>、所属変換アクション(raplace_bynameの機能がない)<c>false</c>.</returns>
    /// <param name="skill">スキル.</param>
    public static bool IsAffiliationChangeCard(SkillBase skill)
    {
        if (!(skill is Skill_change_affiliation))
        {
            return false;
        }

        return true;
    }
}
