/*
 * Turns banishment of the target cards into destruction by raising each card's banish-to-destroy
 * counter and attaching a buff that carries the gain text. Start records each card and its buff in
 * a list that Stop also uses. A one-time lose-skill handler per card lowers the counter, removes
 * the buff and drops that entry, so Stop reverts only the cards still listed. Virtual battles skip
 * both the gain text and the battle log entry.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

public class Skill_remove_by_destroy : SkillBase
{
    /// <summary>
    /// 対象カードリスト
    /// </summary>
    private List<BuffInfoContainer> _target = new List<BuffInfoContainer>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_remove_by_destroy(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// 除外無効開始処理
    /// </summary>
    /// <param name="parameter">call parameter.</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.ToList();
        // In a virtual battle the buff text is empty, and no log string is built.
        string textGain = SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle ? string.Empty : BattleLogUtility.BuildTextGain(SkillGainType.RemoveByDestroy, SkillPrm.ownerCard);
        for (int index = 0; index < targets.Count; index++)
        {
            BattleCardBase card = targets[index];
            card.SkillBanishToDestroyCount++;
            BuffInfo buff = AddBuffInfoIfNeeded(card, textGain);

            BuffInfoContainer buffContainer = new BuffInfoContainer(card, buff);
            _target.Add(buffContainer);
            // The handler captures this card, buff and container so it undoes exactly this grant;
            // removing the container keeps Stop from lowering the counter a second time.
            card.OnLoseSkillOneTime += () =>
            {
                card.SkillBanishToDestroyCount--;
                _target.Remove(buffContainer);
                card.RemoveBuffInfo(buff);

                // 空エフェクト
                return NullVfx.GetInstance();
            };

        }
        // スキルエフェクト
        VfxBase returnVfxBase = CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards);

        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.RemoveByDestroy);
        }

        return returnVfxBase;
    }

    /// <summary>
    /// 除外無効終了処理
    /// </summary>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Stop()
    {
        // Only entries still in the list are reverted, because the lose-skill handler removes the
        // entries it has already undone.
        for (int index = 0; index < _target.Count; index++)
        {
            BuffInfo buff = _target[index]._buffInfo;
            BattleCardBase card = _target[index]._targetCard;
            card.SkillBanishToDestroyCount--;
            card.RemoveBuffInfo(buff);
        }
        // ターゲットリストを空にする
        _target.Clear();
        // 空エフェクト
        return NullVfx.GetInstance();
    }
}
