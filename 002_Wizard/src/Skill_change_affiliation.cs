/*
 * Changes the clan and/or tribe of the target cards and adds matching buff text to each one. Start
 * reads the clan and tribe option strings and turns them into enum values, with NONE and MAX
 * standing for no change. For each target it applies the change, adds the buff and stores a
 * container. Each target also gets a one-time lose-skill handler that removes only its own buff
 * and container. Stop deprives whatever containers remain, using their stored strings converted
 * again, and then empties the list. The battle log is written only outside forecasts and only when
 * there are targets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_change_affiliation : SkillBase
{
    /// <summary>
    /// Keeps the raw option strings next to the card and buff so Stop can rebuild the same clan and
    /// tribe values.
    /// </summary>
    public class BuffInfoAffiliationContainer : BuffInfoContainer
    {
        public string _clanType;
        public string _tribeType;

        public BuffInfoAffiliationContainer( BattleCardBase targetCard, BuffInfo buffInfo, string clanType, string tribeType )
            : base( targetCard, buffInfo )
        {
            _clanType = clanType;
            _tribeType = tribeType;
        }
    }

    /// <summary>
    /// Shared by Start, Stop and the lose-skill handlers; an entry leaves it either through its
    /// card's handler or through Stop.
    /// </summary>
    private readonly List<BuffInfoAffiliationContainer> _buffinfoContainer = new List<BuffInfoAffiliationContainer>();

    public Skill_change_affiliation( SkillParameter skillPrm, string option ) : base(skillPrm, option)
    {
    }

    public override VfxBase Start( CallParameter parameter )
    {
        // An empty or unknown clan string becomes NONE, meaning the clan is not changed.
        string clanTypeStr = OptionValue.GetString( SkillFilterCreator.ContentKeyword.clan, string.Empty );
        CardBasePrm.ClanType clanType = GetClanType( clanTypeStr );

        string tribeTypeStr = OptionValue.GetString( SkillFilterCreator.ContentKeyword.tribe, string.Empty );
        // An empty or unknown tribe string becomes MAX, meaning the tribe is not changed.
        CardBasePrm.TribeType tribeType = GetTribeType( tribeTypeStr );

        string buffText = GetBuffText( clanType, tribeType );

        ParallelVfxPlayer vfxPlayer = ParallelVfxPlayer.Create();
        foreach ( BattleCardBase targetCard in parameter.targetCards )
        {
            // 所属を書き換える
            VfxBase tmp = targetCard.SkillApplyInformation.GiveChangeAffiliation(clanType, tribeType);
            vfxPlayer.Register(tmp);

            // 説明文を書き換える
            var buff = AddBuffInfoIfNeeded(targetCard, buffText);

            var container = new BuffInfoAffiliationContainer( targetCard, buff, clanTypeStr, tribeTypeStr );
            _buffinfoContainer.Add( container );

            // The closure captures this card's own buff and container, so only its own entry is
            // removed. It calls ForceDepriveChangeAffiliation without clan or tribe arguments,
            // unlike Stop.
            targetCard.OnLoseSkillOneTime += () =>
                                             {
                                                 targetCard.RemoveBuffInfo( buff );
                                                 _buffinfoContainer.Remove( container );
                                                 return targetCard.SkillApplyInformation.ForceDepriveChangeAffiliation();
                                             };
        }

        // Forecast runs change the cards but never write the log.
        if ( !BattleMgrBase.IsForecast && parameter.targetCards.Count() > 0 )
        {
            AddBattleLog(parameter.targetCards, clanType, tribeType);
        }

        // The skill effect plays first, then all affiliation changes run in parallel.
        var seq = SequentialVfxPlayer.Create( CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), vfxPlayer );
        return seq;
    }

    public override VfxBase Stop()
    {
        base.Stop();
        var vfxPlayer = ParallelVfxPlayer.Create();
        // Entries already removed by a lose-skill handler are not visited here.
        foreach ( BuffInfoAffiliationContainer buffInfo in _buffinfoContainer )
        {
            VfxBase vfx = buffInfo._targetCard.SkillApplyInformation.DepriveChangeAffiliation( GetClanType( buffInfo._clanType ),
                                                                                               GetTribeType( buffInfo._tribeType ) );
            buffInfo._targetCard.RemoveBuffInfo( buffInfo._buffInfo );
            vfxPlayer.Register( vfx );
        }
        // Clearing the list means a second Stop call deprives nothing.
        _buffinfoContainer.Clear();
        return vfxPlayer;
    }

    /// <summary>
    /// Reads the clan option again on every call instead of using a stored value.
    /// </summary>
    public CardBasePrm.ClanType GetClanType()
    {
        string clanTypeStr = OptionValue.GetString( SkillFilterCreator.ContentKeyword.clan, string.Empty );
        return GetClanType( clanTypeStr );
    }

    public CardBasePrm.TribeType GetTribeType()
    {
        string tribeTypeStr = OptionValue.GetString( SkillFilterCreator.ContentKeyword.tribe, string.Empty );
        return GetTribeType( tribeTypeStr );
    }

    /// <summary>
    /// Any string not listed returns NONE, which GetBuffText and AddBattleLog treat as no clan
    /// change.
    /// </summary>
    private CardBasePrm.ClanType GetClanType( string clan )
    {
        switch ( clan )
        {
            case "all":
                return CardBasePrm.ClanType.ALL;
            case "elf":
                return CardBasePrm.ClanType.MIN;
            case "royal":
                return CardBasePrm.ClanType.ROYAL;
            case "witch":
                return CardBasePrm.ClanType.WITCH;
            case "dragon":
                return CardBasePrm.ClanType.DRAGON;
            case "necro":
                return CardBasePrm.ClanType.NECRO;
            case "vampire":
                return CardBasePrm.ClanType.VAMPIRE;
            case "bishop":
                return CardBasePrm.ClanType.BISHOP;
        }
        return CardBasePrm.ClanType.NONE;
    }

    /// <summary>
    /// Any string not listed returns MAX, which GetBuffText and AddBattleLog treat as no tribe
    /// change.
    /// </summary>
    private CardBasePrm.TribeType GetTribeType( string tribe )
    {
        switch ( tribe )
        {
            case "all":
                return CardBasePrm.TribeType.ALL;
            case "bat":
                return CardBasePrm.TribeType.BAT;
            case "fairy":
                return CardBasePrm.TribeType.FAIRY;
            case "golem":
                return CardBasePrm.TribeType.GOLEM;
            case "legion":
                return CardBasePrm.TribeType.LEGION;
            case "lord":
                return CardBasePrm.TribeType.LORD;
            case "orca":
                return CardBasePrm.TribeType.ORCA;
            case "skeleton":
                return CardBasePrm.TribeType.SKELETON;
            case "white_ritual":
                return CardBasePrm.TribeType.WHITE_RITUAL;
            case "zombie":
                return CardBasePrm.TribeType.ZOMBIE;
        }
        // 空欄
        return CardBasePrm.TribeType.MAX;
    }

    /// <summary>
    /// Example: clan "royal" with no tribe gives only the clan text. Both set gives the clan text,
    /// a newline, then the tribe text. Neither set gives an empty string.
    /// </summary>
    private string GetBuffText( CardBasePrm.ClanType newClan, CardBasePrm.TribeType newTribe )
    {
        StringBuilder buffText = new StringBuilder();
        bool clanFlag = ( CardBasePrm.ClanType.NONE != newClan );
        bool tribeFlag = ( CardBasePrm.TribeType.MAX != newTribe );
        if ( clanFlag )
        {
            buffText.Append( BattleLogUtility.BuildTextChangeClan( newClan ) );
        }

        if ( tribeFlag )
        {
            if ( clanFlag )
            {
                buffText.Append( "\n" );
            }
            buffText.Append( BattleLogUtility.BuildTextChangeTribe( newTribe ) );
        }

        return buffText.ToString();
    }

    private void AddBattleLog( IEnumerable<BattleCardBase> targetCards, CardBasePrm.ClanType newClan, CardBasePrm.TribeType newTribe )
    {
        // Only cards on the field, or in hand with IsPlayer set, appear in the log entries.
        var targets = targetCards.Where(c => { return c.IsOnField || (c.IsInHand && c.IsPlayer); } ).ToList();

        if ( newClan != CardBasePrm.ClanType.NONE )
        {
            BattleLogManager.GetInstance().AddLogSkillChangeClan( targets, newClan, this );
        }
        if ( newTribe != CardBasePrm.TribeType.MAX )
        {
            BattleLogManager.GetInstance().AddLogSkillChangeTribe( targets, newTribe, this );
        }
    }
}
