using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// The marks on a card in play: its skill icons, the glow while it can attack (green, or
	/// yellow when it may only attack followers), and the highlight while it is chosen to attack.
	/// </summary>
	public class BattleCardIconAnimations : MonoBehaviour
	{
		public enum AttackEffectState
		{
			None,
			CanAttack,
			CanAttackUnitOnly,
		}

		private readonly Dictionary<string, string> _skillIcons = new Dictionary<string, string>();
		private BattleCardBase _card;

		public BattleCardBase Card { get { return _card; } }
		public bool IsIconShown { get; private set; }
		public AttackEffectState AttackEffect { get; private set; }
		public bool IsAttackSelectionShown { get; private set; }

		/// <summary>Starts the card's marks afresh; the step shows nothing yet.</summary>
		public VfxBase Initialize(BattleCardBase card, SkillCollectionBase skills)
		{
			_card = card;
			_skillIcons.Clear();
			IsIconShown = false;
			AttackEffect = AttackEffectState.None;
			IsAttackSelectionShown = false;
			return NullVfx.GetInstance();
		}

		public VfxBase ShowIcon()
		{
			return InstantVfx.Create(() => SetIconActive(true));
		}

		public VfxBase HideIcon()
		{
			return InstantVfx.Create(() => SetIconActive(false));
		}

		public void AddSkillIcon(string iconType, string iconFileName)
		{
			_skillIcons[iconType] = iconFileName;
		}

		public void DeleteSkillIcon(string iconType)
		{
			_skillIcons.Remove(iconType);
		}

		/// <summary>Lights the can-attack glow; yellow when the card may not attack the leader.</summary>
		public void ShowCanAttackEffect(bool isCardUnableToAttackClass)
		{
			AttackEffect = isCardUnableToAttackClass ? AttackEffectState.CanAttackUnitOnly : AttackEffectState.CanAttack;
		}

		public VfxBase CreateShowCanAttackEffect(bool isCardUnableToAttackClass)
		{
			return InstantVfx.Create(() => ShowCanAttackEffect(isCardUnableToAttackClass));
		}

		public void StopAttackEffect()
		{
			AttackEffect = AttackEffectState.None;
		}

		public void ShowAttackSelectionEffect()
		{
			IsAttackSelectionShown = true;
		}

		public void HideAttackSelectionEffect()
		{
			IsAttackSelectionShown = false;
		}

		private void SetIconActive(bool isActive)
		{
			IsIconShown = isActive;
			var template = GetComponent<CardTemplate>();
			if (template != null && template.SkillIconTemp != null)
			{
				template.SkillIconTemp.gameObject.SetActive(isActive);
			}
		}
	}
}
