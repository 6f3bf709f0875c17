/*
 * Gives rush to each target card and tracks every grant with its buff so it can be taken back.
 * Start adds a container per card to a list that Stop also uses. It also hooks a one-time
 * lose-skill handler that removes the buff, drops that container and forcibly removes rush. Stop
 * removes rush from the cards still listed and clears the list. Unlike the shield and sneak
 * skills, the per-card effects and the highlight play one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

public class Skill_rush : SkillBase
{
    /// <summary>
    /// BuffInfoをコンテナとして保持するクラス。
    /// </summary>
    private readonly List<BuffInfoContainer> _buffinfoContaioner = new List<BuffInfoContainer>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_rush(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// ラッシュ 開始処理
    /// </summary>
    /// <param name="parameter">発動したスキル、ダメージ量、対象カードを含むパラメータ</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        // 対象カードリスト
        IEnumerable<BattleCardBase> targetCardList = parameter.targetCards;
        // The extra 0 argument goes to the log text builder; a virtual battle gets empty text and
        // skips the builder.
        string textGain = SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle ? string.Empty : BattleLogUtility.BuildTextGain(SkillGainType.Rush, SkillPrm.ownerCard, 0);
        SequentialVfxPlayer returnSequentialVfxPlayer = SequentialVfxPlayer.Create();
        foreach (BattleCardBase card in targetCardList)
        {
            VfxBase rushVfx = card.SkillApplyInformation.GiveRush();

            // The handler captures this local together with buff and content.
            BattleCardBase targetCard = card;
            BuffInfo buff = AddBuffInfoIfNeeded(card, textGain);
            BuffInfoContainer content = new BuffInfoContainer(targetCard, buff);
            _buffinfoContaioner.Add(content);
            card.OnLoseSkillOneTime += () =>
            {
                targetCard.RemoveBuffInfo(buff);
                _buffinfoContaioner.Remove(content);
                return targetCard.SkillApplyInformation.ForceDepriveRush();
            };
            // Rush effects run in target order, each after the one before, and the highlight is
            // appended after them all.
            returnSequentialVfxPlayer.Register(rushVfx);
        }
        // ラッシュのハイライト
        returnSequentialVfxPlayer.Register(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));

        // No log entry is made for an empty target set; Count() enumerates targetCardList again
        // after the loop.
        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && targetCardList.Count() > 0)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Rush);
        }

        // Vfxを返す
        return returnSequentialVfxPlayer;
    }

    /// <summary>
    /// ラッシュ 終了処理
    /// </summary>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Stop()
    {
        base.Stop();
        ParallelVfxPlayer returnParallelVfxPlayer = ParallelVfxPlayer.Create();
        foreach (BuffInfoContainer container in _buffinfoContaioner)
        {
            // Uses DepriveRush here and ForceDepriveRush in the lose-skill handler; both paths
            // remove the container, so each card is reverted only once.
            returnParallelVfxPlayer.Register(container._targetCard.SkillApplyInformation.DepriveRush());
            container._targetCard.RemoveBuffInfo(container._buffInfo);
        }
        _buffinfoContaioner.Clear();
        return returnParallelVfxPlayer;
    }
}
