/// <summary>
/// One side's status panel: deck, cemetery and hand counts, play points and evolution points.
/// </summary>
public interface IStatusPanelControl
{
	void SetUp(BattleMgrBase battleMgr);
	void ShowStatus();
	void ShowStatusPanelAlways();
	/// <summary>Shows the play and evolution point panels; isPPMax picks the full-points look.</summary>
	void ShowPpEp(bool isPPMax);
	void SetDeck(int num);
	void SetGrave(int num);
	void SetHandCount(int num);
	void SetPp(int num, int max);
	void PlayIncreaseMaxPpAnimation(int oldMaxPp, int newMaxPp);
	/// <summary>Turns until evolving is allowed, and evolution points left.</summary>
	void SetEp(int evo, int cnt);
}
