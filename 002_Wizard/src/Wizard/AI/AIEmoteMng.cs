using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The AI's mood over a battle: how often it operated, thought long or was answered with an
	/// emote, which the emote controller reads; also the seed of the AI's own random numbers.
	/// </summary>
	public class AIEmoteMng
	{
		private readonly EnemyAI _ai;

		public AIEmoteMng(EnemyAI ai)
		{
			_ai = ai;
			var battleMgr = BattleMgrBase.GetIns();
			EmoteRandomSeed = battleMgr == null ? 0 : battleMgr.StableRandom(int.MaxValue);
		}

		public int EmoteRandomSeed { get; private set; }

		/// <summary>Operations done since the turn began.</summary>
		public int OperationCount { get; private set; }

		/// <summary>Long thoughts shown in this battle.</summary>
		public int ThinkingCount { get; private set; }

		/// <summary>Emotes the AI showed in the opponent's turns.</summary>
		public int OpponentTurnEmoteCount { get; private set; }

		/// <summary>The play value of the last card played, as the AI saw it.</summary>
		public float LastPlayValue { get; private set; }

		public void EvalAllyOnCardPlay(BattleCardBase card, IList<int> playPtn)
		{
			LastPlayValue = _ai.EvaluateUnitBase(card, false);
		}

		public void OnOperationRequest()
		{
			OperationCount++;
		}

		public void OnThinkingEmote()
		{
			ThinkingCount++;
		}

		public void OnOpponentTurnEmote()
		{
			OpponentTurnEmoteCount++;
		}
	}
}
