using UnityEngine;
using Wizard;

/// <summary>
/// The battle's alert panel (the battle's alert dialogue): one message at a time (not enough play points, a ward in the way,
/// the class information ...) shown at a height chosen by its kind, until it is hidden.
/// </summary>
public class PanelMgr : MonoBehaviour
{
	public enum BattleAlertType
	{
		None,
		NotEnoughPp,
		CannotPlay,
		InPlayIsFull,
		NoInPlayTarget,
		GuardExisted,
		EvoButDrunk,
		CannotAttackClass,
		CannotAttackNotHasGuard,
		CannotAttackAmulet,
		CannotAttackTarget,
		CannotAttackGeneric,
		AlreadyAttackedThisTurn,
		CannotAttackOnSameTurn,
		SelectTargetCard,
		SelectTargetCardOver,
		CardSelectAlert,
		CardSelectNotClanAlert,
		SelectedEmotionIcon,
		NoSelectedEmotionIcon,
		NoSelectedEvolutionTarget,
		EmoteLimit,
		ContainRandomElement,
		ElfInfomation,
		RoyalInfomation,
		WitchInfomation,
		DragonInfomationNotAwake,
		DragonInfomationAwake,
		VampireInfomationNotRevenge,
		VampireInfomationRevenge,
		NecromanceInfomation,
		BishopInfomation,
	}

	/// <summary>Prefix of the system text key of an alert kind, e.g. "BattleAlert_NotEnoughPp".</summary>
	public const string ALERT_TEXT_KEY_PREFIX = "BattleAlert_";

	/// <summary>The battle's alert dialogue.</summary>
	private GameObject AlertDialogue
	{
		get
		{
			var battleMgr = BattleMgrBase.GetIns();
			return battleMgr == null || battleMgr.m_AlertDialogue == null ? null : battleMgr.m_AlertDialogue.gameObject;
		}
	}

	/// <summary>The alert now shown; None when the panel is hidden.</summary>
	public BattleAlertType CurrentAlertType { get; private set; }

	/// <summary>The text now shown.</summary>
	public string CurrentText { get; private set; }

	/// <summary>
	/// Shows the alert at localPosition; isPortrait picks the tall layout, isClass whether it is
	/// about a leader. Without text, the kind's system text is used. None shows nothing.
	/// </summary>
	public void InfoAlertDialogueAction(BattleAlertType alertType, int localPosition, bool isPortrait, bool isClass, string text = null)
	{
		if (alertType == BattleAlertType.None)
		{
			return;
		}
		CurrentAlertType = alertType;
		CurrentText = text ?? Data.SystemText.Get(ALERT_TEXT_KEY_PREFIX + alertType);
		Debug.Log("[Battle] alert " + alertType + ": " + CurrentText);
		var alertDialogue = AlertDialogue;
		if (alertDialogue == null)
		{
			return;
		}
		alertDialogue.transform.localPosition = new Vector3(0f, isPortrait ? localPosition : -localPosition, 0f);
		alertDialogue.SetActive(true);
	}

	/// <summary>Hides the alert whatever it shows.</summary>
	public void AlertActionFalse()
	{
		CurrentAlertType = BattleAlertType.None;
		CurrentText = null;
		var alertDialogue = AlertDialogue;
		if (alertDialogue != null)
		{
			alertDialogue.SetActive(false);
		}
	}

	/// <summary>Hides the alert only when it shows this kind.</summary>
	public void Hide(BattleAlertType alertType)
	{
		if (CurrentAlertType == alertType)
		{
			AlertActionFalse();
		}
	}
}
