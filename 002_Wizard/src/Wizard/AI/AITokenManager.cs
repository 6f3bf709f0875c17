using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Token cards the AI's evaluations look at (tokens a card would summon), made once per side
	/// and card id on a virtual copy of the sides, so they have no view and touch no real side.
	/// </summary>
	public class AITokenManager
	{
		private readonly BattlePlayerBase _self;
		private readonly BattlePlayerBase _opponent;
		private BattlePlayerPair _virtualPair;
		private readonly Dictionary<int, BattleCardBase> _allyTokens = new Dictionary<int, BattleCardBase>();
		private readonly Dictionary<int, BattleCardBase> _opponentTokens = new Dictionary<int, BattleCardBase>();

		public AITokenManager(BattlePlayerBase self, BattlePlayerBase opponent)
		{
			_self = self;
			_opponent = opponent;
		}

		/// <summary>
		/// The token of a card id for a side; null when no such card exists.
		/// </summary>
		public BattleCardBase getTokenFromId(int tokenId, bool isAlly)
		{
			var pool = isAlly ? _allyTokens : _opponentTokens;
			BattleCardBase token;
			if (pool.TryGetValue(tokenId, out token))
			{
				return token;
			}
			if (_virtualPair == null)
			{
				_virtualPair = new BattlePlayerPair(_self, _opponent).VirtualClone(CloneActualFlags.None);
			}
			var player = isAlly ? _virtualPair.Self : _virtualPair.Opponent;
			try
			{
				token = player.CreateNextIndexCard(tokenId);
			}
			catch (System.ArgumentException e)
			{
				UnityEngine.Debug.LogWarning("AITokenManager: no token " + tokenId + ": " + e.Message);
				token = null;
			}
			pool[tokenId] = token;
			return token;
		}

		/// <summary>
		/// The board changed: tokens are made anew, on a copy of the sides as they are now.
		/// </summary>
		public void UpdatePool()
		{
			_virtualPair = null;
			_allyTokens.Clear();
			_opponentTokens.Clear();
		}
	}
}
