/*
 * Holds an opponent's battle state as a read-only player view for AI code. Callers assign turn, PP
 * and card-zone collections through the setters, and SetClassAndInPlayCards fills the two board
 * collections from card objects. Reads then return whatever was last assigned, and any collection
 * never assigned stays null.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

public class BattleEnemyInfoAIEstimator : IBattlePlayerReadOnlyInfo
{
    public BattleEnemyInfoAIEstimator()
    {
    }

    /// <summary>
    /// Fixed to false, so consumers treat this view as the non-player side.
    /// </summary>
    public bool IsPlayer { get { return false; } }

    public bool IsSelfTurn { get; set; }

    public int PpTotal { get; set; }

    public int Pp { get; set; }

    public int Turn { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBanishCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoReturnCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillDestroyedCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoLastTargets { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInHandCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDiscards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHealingCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoEvolutionCards { get; set; }

    public int TurnPlayCardCount { get; set; }

    public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get; set; }

    public IReadOnlyBattleCardInfo SkillInfoClass { get; set; }

    /// <summary>
    /// Always reports that no evolution is possible, whatever card or skill flag is passed.
    /// </summary>
    public bool CanEvolution(BattleCardBase card, bool isSkill)
    {
        return false;
    }

    /// <summary>
    /// Each argument is enumerated once into its own list at call time, so later changes to the
    /// source collections are not seen until this is called again.
    /// </summary>
    public void SetClassAndInPlayCards(IEnumerable<BattleCardBase> InPlayCards, IEnumerable<BattleCardBase> ClassAndInPlayCards)
    {
        SkillInfoClassAndInPlayCards = ConvertToSkillInfoCollection(ClassAndInPlayCards);
        SkillInfoInPlayCards = ConvertToSkillInfoCollection(InPlayCards);
    }

    private IEnumerable<IReadOnlyBattleCardInfo> ConvertToSkillInfoCollection(IEnumerable<BattleCardBase> cards)
    {
        // A null source yields an empty array, so both properties set here are non-null after the
        // call. For example, passing null for InPlayCards leaves SkillInfoInPlayCards with zero
        // items.
        if (cards == null) return new IReadOnlyBattleCardInfo[0];
        List<IReadOnlyBattleCardInfo> list = new List<IReadOnlyBattleCardInfo>();
        foreach (BattleCardBase card in cards)
        {
            // Each card is stored through its IReadOnlyBattleCardInfo view, in source order.
            list.Add(card);
        }
        return list;
    }
}
