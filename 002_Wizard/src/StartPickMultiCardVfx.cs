/*
 * Summons several cards at once as one sequence. A first instant step moves the collider centre of
 * every listed card forward. A nested sequence then prepares the summoned and overflow cards
 * together, and after that plays their summon animations and icon setups side by side. Summoned
 * and overflow cards take separate paths, and only summoned cards get icon initialisation.
 */
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 複数枚のカードを召喚する演出
/// </summary>
public class StartPickMultiCardVfx : SequentialVfxPlayer
{
    private readonly IBattleResourceMgr _resourceMgr;

    public StartPickMultiCardVfx(SkillBaseSummon.SummonedCardsList summonedCardsList, IBattleResourceMgr resourceMgr, bool isPlayer = true, bool isToken = false)
    {
        _resourceMgr = resourceMgr;

        // This runs when the sequence reaches it, not at construction, and sets each collider
        // centre to z = -0.1.
        Register(InstantVfx.Create(() =>
        {
            foreach (var card in summonedCardsList)
            {
                card.BattleCardView.Collider.center = new Vector3(0, 0, -0.1f);
            }
        }));

        Register(CreateSummonCardHandToInPlayVfx(summonedCardsList, isPlayer, isToken));
    }
    
    private VfxBase CreateSummonCardHandToInPlayVfx(SkillBaseSummon.SummonedCardsList summonedCardsList, bool isPlayer, bool isToken)
    {
        var vfx = SequentialVfxPlayer.Create();

        ReadOnlyCollection<SkillBaseSummon.SummonedCardsList.CardEffectPair> summonedCardEffectPairList = summonedCardsList.summonedCardEffectPairList;
        ReadOnlyCollection<SkillBaseSummon.SummonedCardsList.CardEffectPair> overflowCardEffectPairList = summonedCardsList.overflowCardEffectPairList;
        
        // Preparation comes before the parallel group, so every card is attached to the in-play
        // view before any summon animation starts.
        vfx.Register(new SummonCardPreperationVfx(summonedCardsList.summonedCards, summonedCardsList.overflowCards));

        var parallelVfxPlayer = ParallelVfxPlayer.Create();
        var firstCardEffectPair = summonedCardEffectPairList.FirstOrDefault();

        for (var i = 0; i < summonedCardEffectPairList.Count; i++)
        {
            var cardEffectPair = summonedCardEffectPairList[i];
            // Only the first summoned pair may play a voice, and only for tokens. With an empty
            // list FirstOrDefault gives null and this loop never runs.
            var shouldPlayVoice = ReferenceEquals(cardEffectPair, firstCardEffectPair) && isToken;
            parallelVfxPlayer.Register(
                new SummonUnitVfx(cardEffectPair.card, isToken, shouldPlayVoice, _resourceMgr,
                    cardEffectPair.summonEffect));
        }
        
        for (var i = 0; i < overflowCardEffectPairList.Count; i++)
        {
            // The overflow index i counts from 0 within the overflow list and is independent of
            // the summoned list.
            var cardEffectPair = overflowCardEffectPairList[i];
            parallelVfxPlayer.Register(
                new SummonUnitOverflowVfx(cardEffectPair.card, i, isToken, _resourceMgr, cardEffectPair.summonEffect));
        }
        
        foreach (var card in summonedCardsList.summonedCards)
        {
            parallelVfxPlayer.Register(card.BattleCardView.InitializeBattleCardIcon(card, card.Skills));
        }
        
        vfx.Register(parallelVfxPlayer);
        return vfx;
    }
}
