using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Builds one side's effects that belong to the player rather than a card: play points spent,
/// evolution points, cards drawn.
/// </summary>
public interface IBattlePlayerVfxCreator
{
	VfxBase CreateUsePp(int pp, int maxPp, Vector3 labelPosition);
	VfxBase CreateUpdateEp(int evolCount, int evolveWaitTurnCount);
	VfxBase CreateCardDraw(IEnumerable<BattleCardBase> cards);
}
