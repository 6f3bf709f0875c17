using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// One side's status panel: deck, cemetery and hand counts, play points and evolution points.
/// </summary>
public interface IStatusPanelControl
{
	Vector3 EpPanelOffScreenPosition { get; }

	void SetUp(BattleMgrBase battleMgr);
	void ShowStatus();
	void ShowStatusPanelAlways();
	void HideStatusPanelAlways();
	/// <summary>Shows the play and evolution point panels; isPPMax picks the full-points look.</summary>
	void ShowPpEp(bool isPPMax);
	void HideUI();
	void SetDeck(int num);
	void SetGrave(int num);
	void SetHandCount(int num);
	void SetPp(int num, int max);
	void PlayIncreaseMaxPpAnimation(int oldMaxPp, int newMaxPp);
	/// <summary>Turns until evolving is allowed, and evolution points left.</summary>
	void SetEp(int evo, int cnt);
	VfxBase PlayIncreaseMaxEpAnimation(int oldMaxEp, int newMaxEp);
	VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp);
	void ChangeColor(Color color, float time);
	Transform GetClassInfoAnchor();
	GameObject GetPPPanel();
	GameObject GetEPIcon();
}
