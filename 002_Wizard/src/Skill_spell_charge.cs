/*
 * Raises the spell charge count of each target card, either by the fixed add_charge amount or,
 * when diff_charge is positive, by whatever brings the card up to that number. Cards that have a
 * spell-charge skill also get a when-charged skill registered with the skill processor. For
 * player-owned cards, each single step can queue an activation effect. The highlight and the
 * per-card effects play in parallel.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle.View.Vfx;

public class Skill_spell_charge : SkillBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_spell_charge(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {

    }

    /// <summary>
    /// チャージスキル強化開始処理
    /// </summary>
    /// <param name="parameter">発動したスキル、ダメージ量、対象カードを含むパラメータ</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        ParallelVfxPlayer returnParallelVfxPlayer = ParallelVfxPlayer.Create();
        int addBoostCount = GetAddBoostCount();
        // When diff_charge is positive it takes precedence, and addBoostCount is recomputed for
        // each card inside the loop.
        int diffBoostCount = GetDiffBoostCount();

        ParallelVfxPlayer cardParallel = ParallelVfxPlayer.Create();
        SequentialVfxPlayer skillSequential = SequentialVfxPlayer.Create();

        BattlePlayerReadOnlyInfoPair infoPair = new BattlePlayerReadOnlyInfoPair(
            SkillPrm.selfBattlePlayer,
            SkillPrm.opponentBattlePlayer
        );

        foreach (var card in parameter.targetCards)
        {
            if (diffBoostCount > 0)
            {
                // Example: diff_charge 5 with a card already at 3 gives 2 steps; a card at 5 or
                // more gives 0 or less and is skipped.
                addBoostCount = diffBoostCount - card.SpellChargeCount;
                if (addBoostCount <= 0) continue;
            }

            if (card.HasSpellCharge)
            {
                // Registered before any count changes, with the full number of steps about to be
                // added.
                var skillInfo = card.Skills.CreateWhenSpellChargeInfo(card.IsPlayer, parameter.skillProcessor, infoPair, addBoostCount);
                parameter.skillProcessor.Register(skillInfo, false);

                SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
                // The count rises one step at a time so that each step can add its own activation
                // effect, in order.
                for (int i = 0; i < addBoostCount; i++)
                {
                    card.AddSpellChargeCount(1);
                    //発動中に発動できるスキルだったら
                    if (card.HasSpellCharge && card.IsPlayer)
                    {
                        sequentialVfxPlayer.Register(card.ActivateSpellCharge());
                    }
                }
                cardParallel.Register(sequentialVfxPlayer);
            }
            else
            {
                // Cards without a spell-charge skill still gain the count one step at a time, with
                // no effects.
                for (int i = 0; i < addBoostCount; i++)
                {
                    card.AddSpellChargeCount(1);
                }
            }
        }

        // The highlight covers every target, including any skipped by the diff check.
        skillSequential.Register(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));

        returnParallelVfxPlayer.Register(skillSequential);
        returnParallelVfxPlayer.Register(cardParallel);

        return returnParallelVfxPlayer;
    }

    /// <summary>
    /// 追加するチャージ数を取得する
    /// </summary>
    /// <returns></returns>
    public int GetAddBoostCount()
    {
        // Defaults to 0, so a missing option adds no charge unless diff_charge applies.
        return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_charge, 0);
    }
    /// <summary>
    /// 特定の数値にするためのチャージ数を取得する
    /// </summary>
    /// <returns></returns>
    public int GetDiffBoostCount()
    {
        // A value of 0 or less turns off the diff mode in Start.
        return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.diff_charge, 0);
    }
}
