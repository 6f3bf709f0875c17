/*
 * Records a power-up skill applied to cards and builds the dictionary sent for it. The dictionary
 * holds the target indexes, the attack and life added, and the side of the first card.
 * IsUnreleasedBuffChangeCard picks the power-up skills whose target filter is a hand, deck or
 * hand-other-self filter.
 */
using System.Collections.Generic;

/// <summary>
/// 「バフアクション」格納するクラス
/// </summary>
public class RegisterBuffChangeCard : RegisterActionBase
{
    /// <summary>
    /// パラメータの情報
    /// </summary>
    public enum BuffChangParameter
    {
        idx,
        atk,
        life,
        isSelf,
    }

    private List<int> _index;
    private int _addAtk;
    private int _addLife;
    private bool _isSelf;


    public RegisterBuffChangeCard(List<BattleCardBase> cardList, SkillBase skill)
    {
        _index = new List<int>();
        // Unlike the affiliation action, every index is kept here, including 0.
        cardList.ForEach(x => _index.Add(x.Index));

        // This is null for any skill that is not a Skill_powerup, so the next line would then
        // throw.
        Skill_powerup skillData = skill as Skill_powerup;
        _addAtk = skillData.GetAddOffense();
        _addLife = skillData.GetAddLife();
        _isSelf = cardList[0].IsPlayer;
    }

    public override Dictionary<string, object> MakeSendData()
    {
        Dictionary<string, object> _retryParam = new Dictionary<string, object>();

        if (isNotIndex == false)
        {
            _retryParam.Add(BuffChangParameter.idx.ToString(), _index);
        }

        if (_addAtk >= 1)
        {
            // Values are sent as text with an "a+" prefix; for example, an attack bonus of 2
            // becomes "a+2". A bonus of 0 or less is not sent.
            _retryParam.Add(BuffChangParameter.atk.ToString(), "a+"+_addAtk);
        }

        if (_addLife >= 1)
        {
            _retryParam.Add(BuffChangParameter.life.ToString(), "a+"+_addLife);
        }

        _retryParam.Add(BuffChangParameter.isSelf.ToString(), _isSelf ? 1 : 0);

        return _retryParam;
    }

    /// <summary>
    /// 未公開カード情報を送信するバフアクション(powerupの機能があるスキル)」を判定する
    /// </summary>
    /// <returns><c>true</c>、未公開カード情報を送信するアクション(powerupの機能がない)<c>false</c>.</returns>
    /// <param name="skill">スキル.</param>
    public static bool IsUnreleasedBuffChangeCard(SkillBase skill)
    {
        if (!(skill is Skill_powerup))
        {
            return false;
        }

        // Only hand, deck and hand-other-self target filters qualify, so a power-up aimed anywhere
        // else returns false.
        if (!(skill.ApplyingTargetFilter is SkillTargetHandFilter) &&
            !(skill.ApplyingTargetFilter is SkillTargetDeckFilter) &&
            !(skill.ApplyingTargetFilter is SkillTargetHandOtherSelfFilter))
        {
            return false;
        }
        return true;
    }
}
