/*
 * Replaces the owning player's deck with the skill's token cards. It clears the deck and switches
 * to foil ids when the owner card is foil. It creates each token by the network or the local path,
 * adds it to the deck, then returns the deck-change effects and logs the change outside virtual
 * battles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_change_deck : SkillBase
{
    public Skill_change_deck( SkillParameter skillPrm, string option ) : base(skillPrm, option)
    {
    }

    public override bool IsTargetIndicate
    {
        get
        {
            return false;
        }
    }

    public override VfxBase Start( CallParameter parameter )
    {
        BattlePlayerBase owner = SkillPrm.selfBattlePlayer;
        // The deck is emptied first, so afterwards it holds only the tokens.
        owner.DeckClear();

        IEnumerable<int> tokenIds = SkillPrm.TokenIds;
        // For a foil owner, each token id is looked up in the card master and replaced by its
        // FoilCardId.
        if ( SkillPrm.ownerCard.BaseParameter.IsFoil )
        {
            CardMaster cardMaster = CardMaster.GetInstance();
            // LINQ Select is deferred, so these lookups run again when Count is taken for the vfx.
            tokenIds = SkillPrm.TokenIds.
                Select( id => cardMaster.GetCardParameterFromId( id ) ).
                Select( param => param.FoilCardId );
        }

        foreach ( int tokenId in tokenIds )
        {
            BattleCardBase token;
            // In a network battle outside a forecast, the token is created with a game object in
            // the Stock place state and index -1; otherwise the player creates the next index card
            // locally.
            if ( GameMgr.GetIns().IsNetworkBattle && !BattleMgrBase.IsForecast )
            {
                token =
                    BattleMgrBase.GetIns().
                        CreateBattleCardWithGameObject( tokenId,
                                                        SkillPrm.ownerCard.IsPlayer,
                                                        RealTimeNetworkBattleAgent.NetworkCardPlaceState.Stock,
                                                        -1 ).Value;
            }
            else
            {
                token = SkillPrm.selfBattlePlayer.CreateNextIndexCard( tokenId );
            }
            owner.AddTokenDeck( token );
        }

        ParallelVfxPlayer vfx = ParallelVfxPlayer.Create();

        // The dummy effect is given the number of tokens added.
        vfx.Register( new DummyDeckChangeCardVfx( SkillPrm.selfBattlePlayer.IsPlayer, tokenIds.Count() ) );

        vfx.Register( new DeckChangeVfx( owner ) );

        // Virtual battles change the deck but skip the log.
        if ( !SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle )
        {
            BattleLogManager.GetInstance().AddLogSkillChangeDeck( owner.Class, this );
        }

        return vfx;
    }
}
