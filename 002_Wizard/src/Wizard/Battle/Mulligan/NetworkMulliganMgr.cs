using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The exchange of a network battle: the player's choice is sent to the opponent, the
	/// opponent's arrives as a message, and the first turn starts once both sides are done.
	/// </summary>
	public class NetworkMulliganMgr : MulliganMgrBase
	{
		private readonly NetworkBattleManagerBase _networkBattleMgr;
		private readonly NetworkBattleSender _networkBattleSender;

		public NetworkMulliganMgr(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender)
		{
			_networkBattleMgr = networkBattleMgr;
			_networkBattleSender = networkBattleSender;
		}

		public bool IsPlayerSubmitted { get; private set; }
		public bool IsOpponentSubmitted { get; private set; }

		public override VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view)
		{
			base.InitMulligan(mulliganInfo, view);
			if (mulliganInfo != null && view != null)
			{
				PlayerMlgCtrl = new PlayerMulliganCtrl(_networkBattleMgr.BattlePlayer, mulliganInfo, view);
				m_OpponentMlgCtrl = new OpponentMulliganCtrl(_networkBattleMgr.BattleEnemy, mulliganInfo, true);
			}
			return NullVfx.GetInstance();
		}

		/// <summary>The opening hands are drawn; the player's is told to the opponent.</summary>
		public override VfxBase MulliganStartDraw(bool firstAttack, SkillProcessor skillProcessor)
		{
			VfxBase vfx = base.MulliganStartDraw(firstAttack, skillProcessor);
			if (!_networkBattleMgr.IsSendSuppressed)
			{
				_networkBattleSender.SendFirstCard();
			}
			if (ToolboxGame.RealTimeNetworkBattle != null)
			{
				ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.PreparedOppoMulligan);
			}
			return vfx;
		}

		/// <summary>The player's exchange: made here, sent, and the battle starts if the opponent is done.</summary>
		public override VfxBase Submit(BattleMgrBase battleMgr)
		{
			if (IsPlayerSubmitted)
			{
				return NullVfx.GetInstance();
			}
			IsPlayerSubmitted = true;
			List<BattleCardBase> abandonCards = GetPlayerAbandonCards(battleMgr);
			var seq = SequentialVfxPlayer.Create();
			seq.Register(base.Submit(battleMgr));
			_networkBattleMgr.networkBattleData.isPlayerMulliganEnd = true;
			if (!_networkBattleMgr.IsSendSuppressed)
			{
				_networkBattleSender.SendMulligan(abandonCards);
			}
			seq.Register(CompleteIfBothSubmitted(battleMgr));
			return seq;
		}

		/// <summary>The opponent's exchange, told by the indexes of its hand after it.</summary>
		public VfxBase ReceiveOpponentMulligan(IList<int> afterHandIndexes)
		{
			if (IsOpponentSubmitted)
			{
				return NullVfx.GetInstance();
			}
			IsOpponentSubmitted = true;
			var enemy = _networkBattleMgr.BattleEnemy;
			List<BattleCardBase> changeCards = enemy.HandCardList.Where(c => afterHandIndexes != null && !afterHandIndexes.Contains(c.Index)).ToList();
			enemy.Mulligan(changeCards);
			var seq = SequentialVfxPlayer.Create();
			if (m_OpponentMlgCtrl != null && !enemy.IsNullView)
			{
				seq.Register(m_OpponentMlgCtrl.SubmitMulliganVfx(changeCards));
			}
			seq.Register(CompleteIfBothSubmitted(_networkBattleMgr));
			return seq;
		}

		/// <summary>The player's exchange as the battle's log tells it, by the hand after it (nothing is sent).</summary>
		public VfxBase ReceivePlayerMulligan(IList<int> afterHandIndexes)
		{
			if (IsPlayerSubmitted)
			{
				return NullVfx.GetInstance();
			}
			IsPlayerSubmitted = true;
			_networkBattleMgr.networkBattleData.isPlayerMulliganEnd = true;
			var player = _networkBattleMgr.BattlePlayer;
			List<BattleCardBase> changeCards = player.HandCardList.Where(c => afterHandIndexes != null && !afterHandIndexes.Contains(c.Index)).ToList();
			player.Mulligan(changeCards);
			var seq = SequentialVfxPlayer.Create();
			if (PlayerMlgCtrl != null && !player.IsNullView)
			{
				seq.Register(PlayerMlgCtrl.SubmitMulliganVfx(changeCards));
			}
			seq.Register(CompleteIfBothSubmitted(_networkBattleMgr));
			return seq;
		}

		private VfxBase CompleteIfBothSubmitted(BattleMgrBase battleMgr)
		{
			if (!IsPlayerSubmitted || !IsOpponentSubmitted || IsCompleted)
			{
				return NullVfx.GetInstance();
			}
			var seq = SequentialVfxPlayer.Create();
			seq.Register(CompleteMulligan(battleMgr));
			seq.Register(battleMgr.StartBattle());
			if (ToolboxGame.RealTimeNetworkBattle != null)
			{
				ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Play);
			}
			return seq;
		}
	}
}
