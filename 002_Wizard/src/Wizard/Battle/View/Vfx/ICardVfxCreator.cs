/*
 * Declares a factory for per-card visual effects, one method per battle event such as draw, pick,
 * destroy, buff, attack, damage or a status marker. Many status effects come as matching Start and
 * Stop methods. Each method returns an effect object for the caller to play rather than playing it
 * here.
 */
using Wizard.Battle.Unit;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public interface ICardVfxCreator
    {
        VfxBase CreateDraw(Vector3 pos, bool isCardRare);
        VfxBase CreatePick();
        VfxBase CreateDestroy(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase);
        VfxBase CreateDestroyHand(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase);
        VfxBase CreateBanish(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase);
        /// <summary>
        /// This is the only creator here that returns a VfxWithLoading rather than a VfxBase.
        /// </summary>
        VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase);
        VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInfo parameterChangeInfo);
        /// <summary>
        /// useWait defaults to true on this and the other buff and debuff creators, so callers pass
        /// false only to leave the wait out.
        /// </summary>
        VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true);
        /// <summary>
        /// isDead defaults to false, so callers pass it only when the buff ends because the card
        /// died.
        /// </summary>
        VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool isDead = false, bool useWait = true);
        VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true);
        VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool isDead = false, bool useWait = true);
        VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true);
        VfxBase CreateGuardStart();
        VfxBase CreateGuardStop();
        VfxBase CreateKillerStart();
        VfxBase CreateKillerStop();
        /// <summary>
        /// The colour type picks which protection prefab is shown; the Stop call takes no type.
        /// </summary>
        VfxBase CreateProtectionStart(ProtectionColorType tyep);
        VfxBase CreateProtectionStop();
        VfxBase CreateNotBeAttackedStart();
        VfxBase CreateNotBeAttackedStop();
        VfxBase CreateUntouchableStart();
        VfxBase CreateUntouchableStop();
        /// <summary>
        /// Both flags describe the card's remaining attack options, so the quick effect can reflect
        /// whether it can still attack and whether class targets are ruled out.
        /// </summary>
        VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass);
        VfxBase CreateSneakStart();
        VfxBase CreateSneakStop();
        VfxBase CreateForceCantAttackStart();
        VfxBase CreateForceCantAttackStop();
        VfxBase CreateDrainStart();
        VfxBase CreateDrainStop();
        VfxBase CreateAttack(BattleCardView attackCardView, BattleCardView attackTargetCardView);
        VfxBase CreateAttackFloatUp();
        /// <summary>
        /// Takes whether this card was the attacker, whether it died, and its remaining attack
        /// count, so the settle effect can differ for each side of the fight.
        /// </summary>
        VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount);
        VfxBase CreateMoving(Vector3 pos);
        /// <summary>
        /// Takes current, maximum and base health beside the damage amount, so the effect can show
        /// the resulting value against both limits; isReflectedDamage marks damage that came back
        /// from a reflection.
        /// </summary>
        VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage);
        VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth);
        VfxBase CreateMaskCardInPlay();
        VfxBase CreateReflectionStart();
        VfxBase CreateReflectionStop();
        VfxBase CreateHeavenlyAegisStart();
        VfxBase CreateHeavenlyAegisStop();
        /// <summary>
        /// Takes the card and its new clan and tribe to show an affiliation change.
        /// </summary>
        VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe);
    }
}
