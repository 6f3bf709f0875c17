using System;
using System.Collections;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Resumes an interrupted battle: what its record says of the start (who went first, the seed,
	/// the stage), the rebuild before or after the mulligan, the replay of what happened (over
	/// frames, UpdateRecovery), and the events of its start and end.
	/// </summary>
	public interface IRecoveryManager
	{
		event Action OnEndRecovery;

		void Setup();

		VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);

		VfxBase UpdateRecovery();

		void RecoveryBeforeMulligan();

		VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy);
	}
}
