/*
 * Holds the writable self and opponent players on top of the read-only pair, and can build a
 * linked virtual copy of both.
 */
namespace Wizard {
	public class BattlePlayerPair : BattlePlayerReadOnlyInfoPair {
		public BattlePlayerPair(BattlePlayerBase self, BattlePlayerBase opponent) : base(self, opponent) {
			Self = self;
			Opponent = opponent;
		}

		public BattlePlayerBase Self { get; protected set; }
		public BattlePlayerBase Opponent { get; protected set; }

		/// <summary>
		/// Both clones must exist before SetupClone, because each is wired to the other; Setup runs
		/// only after both have been cloned.
		/// </summary>
		public BattlePlayerPair VirtualClone(CloneActualFlags cloneFlags = CloneActualFlags.None) {
			var selfClone = Self.CreateVirtualPlayer();
			var opponentClone = Opponent.CreateVirtualPlayer();
			selfClone.SetupClone(Self, opponentClone, cloneFlags);
			opponentClone.SetupClone(Opponent, selfClone, cloneFlags);
			selfClone.Setup(opponentClone);
			opponentClone.Setup(selfClone);
			return new BattlePlayerPair(selfClone, opponentClone);
		}
	}
}
