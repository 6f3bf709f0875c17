/*
 * Stands in as the effect creator for cards with no visible view. Every Create method returns the
 * shared NullVfx and reads none of its arguments, so callers can queue effects for any card
 * without checking whether it is shown. Only one instance exists, reached through GetInstance.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Card effects for cards that are not shown (virtual or hidden cards): every effect is the
	/// shared empty step.
	/// </summary>
	public class NullCardVfxCreator : ICardVfxCreator
	{
		/// <summary>
		/// Built once when the type is first used.
		/// </summary>
		private static readonly NullCardVfxCreator _instance = new NullCardVfxCreator();

		/// <summary>
		/// Private, so GetInstance is the only way to get a creator.
		/// </summary>
		private NullCardVfxCreator()
		{
		}

		public static NullCardVfxCreator GetInstance()
		{
			return _instance;
		}

		/// <summary>
		/// Drawing shows nothing; the position and rarity flag are ignored.
		/// </summary>
		public VfxBase CreateDraw(Vector3 pos, bool isCardRare)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreatePick()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Removal from board or hand has no visible step here: no effect is loaded and these steps
		/// do not touch the hand or board views.
		/// </summary>
		public VfxBase CreateDestroy(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDestroyHand(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBanish(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
		{
			// Both the loading step and the main step factory give NullVfx. The factory is passed
			// as a method group, so VfxWithLoading calls it only once loading has ended.
			return new VfxWithLoading(NullVfx.GetInstance(), NullVfx.GetInstance);
		}

		public VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInfo parameterChangeInfo)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Buff and debuff steps ignore useWait and isDead along with the change info.
		/// </summary>
		public VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool isDead = false, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool isDead = false, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Every keyword start and stop pair, from guard through drain, is empty, so no marker
		/// appears or disappears.
		/// </summary>
		public VfxBase CreateGuardStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateGuardStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateKillerStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateKillerStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateProtectionStart(ProtectionColorType tyep)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateProtectionStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateNotBeAttackedStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateNotBeAttackedStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateUntouchableStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateUntouchableStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateSneakStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateSneakStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateForceCantAttackStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateForceCantAttackStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDrainStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDrainStop()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// No attack effect flies and no card floats up or down.
		/// </summary>
		public VfxBase CreateAttack(BattleCardView attackCardView, BattleCardView attackTargetCardView)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateAttackFloatUp()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateMoving(Vector3 pos)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Damage and healing numbers are not shown; the health values passed in are ignored.
		/// </summary>
		public VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateMaskCardInPlay()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateReflectionStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateReflectionStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateHeavenlyAegisStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateHeavenlyAegisStop()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// A change of class or tribe has no visible step either.
		/// </summary>
		public VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe)
		{
			return NullVfx.GetInstance();
		}
	}
}
