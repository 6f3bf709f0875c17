/*
 * Takes a snapshot of one battle card for the AI. The constructor copies flags, counts and stats
 * out of a BattleCardBase into read-only properties, so later reads give the values from when the
 * snapshot was made, not the card's current state. Each snapshot also links to its owner's player
 * snapshot and to the opponent's, which AIEnvironmentPlayerData passes in while it builds its hand
 * and board lists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Wizard.Battle.Params;
using Wizard.Battle;

namespace Wizard
{
    public class AIEnvironmentCardData : IAIEnvironmentCardData
    {
        /// <summary>
        /// cardBase must be non-null because every property is read from it here. A card that
        /// changes afterwards needs a new instance before the change is seen.
        /// </summary>
        public AIEnvironmentCardData(BattleCardBase cardBase, IAIEnvironmentPlayerData selfBattlePlayerData, IAIEnvironmentPlayerData opponentBattlePlayerData)
        {
            CardBase = cardBase;
            IsPlayer = cardBase.IsPlayer;
            IsFirstTurn = cardBase.IsFirstTurn;
            IsSelfTurn = cardBase.IsSelfTurn;
            IsGuard = cardBase.IsGuard;
            IsDrain = cardBase.IsDrain;
            IsKiller = cardBase.IsKiller;
            IsAllShield = cardBase.IsAllShield;
            IsSkillShield = cardBase.IsSkillShield;
            IsQuick = cardBase.IsQuick;
            IsSneak = cardBase.IsSneak;
            IsAttackByLife = cardBase.IsAttackByLife;
            IsCantAttackClass = cardBase.IsCantAttackClass;
            IsCantAttack = cardBase.IsCantAttack;
            // True when the card has Sneak or has at least one entry in NotBeAttackedInfoList. For
            // example, a card without Sneak that has one such entry gives true.
            CanBeFocusedAttack = cardBase.IsSneak || 0 < cardBase.SkillApplyInformation.NotBeAttackedInfoList.Count;
            IsClass = cardBase.IsClass;
            IsUnit = cardBase.IsUnit;
            IsSpell = cardBase.IsSpell;
            IsField = cardBase.IsField;
            IsChantField = cardBase.IsChantField;
            IsEvolution = cardBase.IsEvolution;
            IsOnField = cardBase.IsOnField;
            Attackable = cardBase.Attackable;
            Index = cardBase.Index;
            BaseId = cardBase.BaseParameter.BaseCardId;
            SpellChargeCount = cardBase.SpellChargeCount;
            ChantCount = cardBase.ChantCount;
            ShieldAllCount = cardBase.SkillApplyInformation.ShieldAllCount;
            ShieldSkillCount = cardBase.SkillApplyInformation.ShieldSkillCount;
            AttackableCount = cardBase.AttackableCount;
            // Read from SkillApplyInformation rather than from the card itself, the same as
            // ShieldAllCount and ShieldSkillCount above.
            damageCutAmount = cardBase.SkillApplyInformation.DamageCutAmount;
            IsSkillLosed = cardBase.IsSkillLosed;
            Tribe = cardBase.BaseParameter.Tribe;
            Clan = cardBase.Clan;
            SelfBattlePlayerData = selfBattlePlayerData;
            OpponentBattlePlayerData = opponentBattlePlayerData;
            Atk = cardBase.Atk;
            Life = cardBase.Life;
        }
        /// <summary>
        /// Kept by reference, so unlike the copied values it follows any later changes to the card.
        /// </summary>
        public BattleCardBase CardBase { get; private set; }
        public bool IsPlayer { get; private set; }
        /// <summary>
        /// Not stored: each read asks SelfBattlePlayerData, so it fails if the owner snapshot
        /// passed to the constructor was null.
        /// </summary>
        public bool IsAlly { get { return SelfBattlePlayerData.IsAlly; } }
        public bool IsFirstTurn { get; private set; }
        public bool IsSelfTurn { get; private set; }

        public bool IsGuard { get; private set; }
        public bool IsDrain { get; private set; }
        public bool IsKiller { get; private set; }
        public bool IsAllShield { get; private set; }
        public bool IsSkillShield { get; private set; }
        public bool IsQuick { get; private set; }
        public bool IsSneak { get; private set; }
        public bool IsAttackByLife { get; private set; }
        public bool IsCantAttackClass { get; private set; }
        public bool IsCantAttack { get; private set; }
        public bool CanBeFocusedAttack { get; private set; }

        /// <summary>メリット効果を失っているか。</summary>
        /// <value>trueならメリット効果を失っている。</value>
        public bool IsSkillLosed { get; private set; }

        public bool IsClass { get; private set; }
        public bool IsUnit { get; private set; }
        public bool IsSpell { get; private set; }
        public bool IsField { get; private set; }
        public bool IsChantField { get; private set; }
        public bool IsEvolution { get; private set; }
        public bool IsOnField { get; private set; }
        public bool Attackable { get; private set; }
        public int Index { get; private set; }
        public int BaseId { get; private set; }
        public int SpellChargeCount { get; private set; }
        public int ChantCount { get; private set; }
        public int ShieldAllCount { get; private set; }
        public int ShieldSkillCount { get; private set; }
        public int AttackableCount { get; private set; }
        public int damageCutAmount { get; private set; }
        public CardBasePrm.TribeType Tribe { get; private set; }
        public CardBasePrm.ClanType Clan { get; private set; }
        /// <summary>
        /// Both come straight from the constructor arguments. For cards built by
        /// AIEnvironmentPlayerData, Self is the player snapshot whose list holds this card, and
        /// Opponent is its counterpart.
        /// </summary>
        public IAIEnvironmentPlayerData SelfBattlePlayerData { get; private set; }
        public IAIEnvironmentPlayerData OpponentBattlePlayerData { get; private set; }
        /// <summary>
        /// Attack and life as read from the card at snapshot time.
        /// </summary>
        public int Atk { get; private set; }
        public int Life { get; private set; }
    }
}
