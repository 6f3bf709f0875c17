/*
 * Gives sneak to each target card and removes it in one of three ways: when the skill stops, when
 * the card loses the skill, or after the card has damage added. Start records each card and its
 * buff in a list that Stop also uses. It hooks two handlers that both remove the buff, drop that
 * container and forcibly remove sneak. Stop removes sneak from the cards still listed. The
 * highlight plays first, then all the sneak effects together.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;


public class Skill_sneak : SkillBase
{
    /// <summary>
    /// BuffInfoをコンテナとして保持するクラス。
    /// </summary>
    private readonly List<BuffInfoContainer> _buffinfoContainer = new List<BuffInfoContainer>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_sneak(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// 先制 開始処理
    /// </summary>
    /// <param name="parameter">発動したスキル、ダメージ量、対象カードを含むパラメータ</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        // A virtual battle gets empty gain text, and no log string is built for it.
        string textGain = SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle ? string.Empty : BattleLogUtility.BuildTextGain(SkillGainType.Sneak, SkillPrm.ownerCard);

        ParallelVfxPlayer returnParallelVfxPlayer = ParallelVfxPlayer.Create();
        foreach (BattleCardBase card in parameter.targetCards)
        {
            VfxBase sneakVfx = card.SkillApplyInformation.GiveSneak();

            BattleCardBase targetCard = card;
            BuffInfo buff = AddBuffInfoIfNeeded(card, textGain);
            BuffInfoContainer contant = new BuffInfoContainer(targetCard, buff);
            _buffinfoContainer.Add(contant);
            // The lose-skill handler and the damage handler below capture the same targetCard,
            // buff and contant.
            card.OnLoseSkillOneTime += () =>
            {
                targetCard.RemoveBuffInfo(buff);
                _buffinfoContainer.Remove(contant);
                return targetCard.SkillApplyInformation.FourceDepriveSneak();
            };
            // The damage hook repeats the three steps of the lose-skill handler; List.Remove
            // returns false if the other handler already removed the container.
            card.OnAfterAddDamage += () =>
            {
                targetCard.RemoveBuffInfo(buff);
                _buffinfoContainer.Remove(contant);
                return targetCard.SkillApplyInformation.FourceDepriveSneak();
            };
            returnParallelVfxPlayer.Register(sneakVfx);
        }

        // No log entry is made in a virtual battle or when the target set is empty.
        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && parameter.targetCards.Count() > 0)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Sneak);
        }

        VfxBase sequentialVfxPlayer = SequentialVfxPlayer.Create(
             CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards),
             returnParallelVfxPlayer
         );
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// 先制 終了処理
    /// </summary>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Stop()
    {
        base.Stop();
        ParallelVfxPlayer returnParallelVfxPlayer = ParallelVfxPlayer.Create();
        foreach (BuffInfoContainer container in _buffinfoContainer)
        {
            // Uses the non-forced DepriveSneak here, while both hooks use FourceDepriveSneak.
            VfxBase sneakVfx = container._targetCard.SkillApplyInformation.DepriveSneak();
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            returnParallelVfxPlayer.Register(sneakVfx);
        }
        _buffinfoContainer.Clear();
        return returnParallelVfxPlayer;
    }
}
