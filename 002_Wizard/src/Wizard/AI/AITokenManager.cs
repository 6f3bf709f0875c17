using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Token cards the AI's evaluations look at (tokens a card would summon), made once per side
	/// and card id, outside play.
	/// </summary>
	public class AITokenManager
	{
		private readonly BattlePlayerBase _self;
		private readonly BattlePlayerBase _opponent;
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
			var player = isAlly ? _self : _opponent;
			try
			{
				token = player.CreateCard(tokenId, -1 - pool.Count);
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogWarning("AITokenManager: no token " + tokenId + ": " + e.Message);
				token = null;
			}
			pool[tokenId] = token;
			return token;
		}

		/// <summary>
		/// Forgets tokens whose card ids no longer exist in the card master (made again on use).
		/// </summary>
		public void UpdatePool()
		{
			foreach (var pool in new[] { _allyTokens, _opponentTokens })
			{
				var stale = new List<int>();
				foreach (var pair in pool)
				{
					if (pair.Value == null)
					{
						stale.Add(pair.Key);
					}
				}
				foreach (int id in stale)
				{
					pool.Remove(id);
				}
			}
		}
	}
}
