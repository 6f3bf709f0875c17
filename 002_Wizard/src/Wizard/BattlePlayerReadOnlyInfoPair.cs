/*
 * Holds a self and an opponent view, each through the read-only player interface.
 */
using UnityEngine;

namespace Wizard {
	public class BattlePlayerReadOnlyInfoPair {
		public BattlePlayerReadOnlyInfoPair(IBattlePlayerReadOnlyInfo self, IBattlePlayerReadOnlyInfo opponent) {
			ReadOnlySelf = self;
			ReadOnlyOpponent = opponent;
		}

		public IBattlePlayerReadOnlyInfo ReadOnlySelf { get; protected set; }
		public IBattlePlayerReadOnlyInfo ReadOnlyOpponent { get; protected set; }
	}
}
