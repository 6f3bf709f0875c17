using System;
using Wizard.Battle.View.Vfx;

/// <summary>
/// One step of a tutorial battle: what the player or the enemy does next and on which cards
/// (base card ids). The callbacks run when the step becomes current and when it succeeds.
/// </summary>
public class TutorialAction
{
	public enum ActionType
	{
		NONE = 0,
		PLAY = 1,
		ATTACK = 2,
		EVOLVE = 3,
		POPUP = 4,
		MULLIGAN_DRAG = 5,
		SELECT_SELF = 6,
		SELECT_ENEMY = 7,
		EVOLVE_DRAG = 8
	}

	public ActionType actionType;

	/// <summary>The card that acts.</summary>
	public int targetCardID1;

	/// <summary>The card acted on.</summary>
	public int targetCardID2;

	public Action OnBecomeCurrentAction;

	public Func<VfxBase> OnBecomeCurrentActionFunc;

	public Action OnActionSuccess;

	public TutorialAction(ActionType actionType, int targetCardID1 = 0, int targetCardID2 = 0)
	{
		this.actionType = actionType;
		this.targetCardID1 = targetCardID1;
		this.targetCardID2 = targetCardID2;
	}
}
