using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The opening hands and their exchange: both sides draw three, choose cards to give back,
	/// draw as many again, and the first turn starts.
	/// </summary>
	public class MulliganMgrBase : IMulliganMgr
	{
		protected MulliganInfoControl _mulliganInfo;
		protected OpponentMulliganCtrl m_OpponentMlgCtrl;

		public MulliganMgrBase()
		{
			AbandonList = new List<BattleCardBase>();
		}

		/// <summary>
		/// Player cards to give back that were chosen without the controls (a battle rebuilt from
		/// its record).
		/// </summary>
		public List<BattleCardBase> AbandonList { get; private set; }

		public Action OnSubmit { get; set; }

		public PlayerMulliganCtrl PlayerMlgCtrl { get; protected set; }

		public OpponentMulliganCtrl OpponentMlgCtrl { get { return m_OpponentMlgCtrl; } }

		/// <summary>
		/// The opening cards of each side.
		/// </summary>
		public List<BattleCardBase> PlayerFirstDrawCards { get; protected set; }
		public List<BattleCardBase> OpponentFirstDrawCards { get; protected set; }

		/// <summary>
		/// The exchange is done and the battle has started.
		/// </summary>
		public bool IsCompleted { get; protected set; }

		public virtual VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view)
		{
			_mulliganInfo = mulliganInfo;
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Both sides draw their opening hands.
		/// </summary>
		public virtual VfxBase MulliganStartDraw(bool firstAttack, SkillProcessor skillProcessor)
		{
			var battleMgr = BattleMgrBase.GetIns();
			PlayerFirstDrawCards = battleMgr.BattlePlayer.DrawFirstHand();
			OpponentFirstDrawCards = battleMgr.BattleEnemy.DrawFirstHand();
			battleMgr.WriteLog("Opening hands: player " + string.Join(", ", PlayerFirstDrawCards.Select(c => c.ToString()).ToArray())
				+ "; enemy " + (battleMgr.IsEnemyHandHidden ? OpponentFirstDrawCards.Count + " cards" : string.Join(", ", OpponentFirstDrawCards.Select(c => c.ToString()).ToArray())));
			if (PlayerMlgCtrl == null || m_OpponentMlgCtrl == null)
			{
				return NullVfx.GetInstance();
			}
			return ParallelVfxPlayer.Create(PlayerMlgCtrl.StartMulliganVfx(skillProcessor), m_OpponentMlgCtrl.StartMulliganVfx(skillProcessor));
		}

		/// <summary>
		/// The player's choice is sent: the player's cards are exchanged.
		/// </summary>
		public virtual VfxBase Submit(BattleMgrBase battleMgr)
		{
			if (OnSubmit != null)
			{
				OnSubmit();
			}
			return PlayerChangeCardVfx(battleMgr);
		}

		/// <summary>
		/// Exchanges the cards the player gave back.
		/// </summary>
		public virtual VfxBase PlayerChangeCardVfx(BattleMgrBase battleMgr)
		{
			var changeCards = GetPlayerAbandonCards(battleMgr);
			battleMgr.BattlePlayer.CallRecordingMulligan(changeCards, new int[0]);
			var newCards = battleMgr.BattlePlayer.Mulligan(changeCards);
			if (changeCards.Count > 0 && !battleMgr.BattlePlayer.IsNullView)
			{
				Wizard.Battle.UI.BattleLogManager.GetInstance().AddLogMulliganChanged(battleMgr.BattlePlayer, changeCards.Count);
			}
			if (PlayerMlgCtrl == null || battleMgr.BattlePlayer.IsNullView)
			{
				return NullVfx.GetInstance();
			}
			return PlayerMlgCtrl.SubmitMulliganVfx(changeCards);
		}

		/// <summary>
		/// Exchanges the cards the enemy gave back.
		/// </summary>
		public virtual VfxBase EnemyChangeCardVfx(BattleMgrBase battleMgr)
		{
			var changeCards = GetEnemyAbandonCards(battleMgr);
			battleMgr.BattleEnemy.Mulligan(changeCards);
			if (m_OpponentMlgCtrl == null || battleMgr.BattleEnemy.IsNullView)
			{
				return NullVfx.GetInstance();
			}
			return m_OpponentMlgCtrl.SubmitMulliganVfx(changeCards);
		}

		/// <summary>
		/// The exchange is over: the opening hands go to the hand views and the first turn starts.
		/// </summary>
		public virtual VfxBase CompleteMulligan(BattleMgrBase battleMgr)
		{
			IsCompleted = true;
			if (_mulliganInfo == null || battleMgr.BattlePlayer.IsNullView)
			{
				return NullVfx.GetInstance();
			}
			return SequentialVfxPlayer.Create(new MulliganEndVfx(_mulliganInfo, battleMgr.BattlePlayer, battleMgr.BattleEnemy),
				new PlayerAndEnemyReadyVfx(battleMgr.BattlePlayer, battleMgr.BattleEnemy));
		}

		public virtual VfxBase RecoverMulligan(bool didPlayerSubmitMulligan, BattleMgrBase battleMgr)
		{
			IsCompleted = didPlayerSubmitMulligan;
			return NullVfx.GetInstance();
		}

		public MulliganInfoControl GetMulliganInfo()
		{
			return _mulliganInfo;
		}

		/// <summary>
		/// The cards the player chose to give back.
		/// </summary>
		protected virtual List<BattleCardBase> GetPlayerAbandonCards(BattleMgrBase battleMgr)
		{
			var cards = new List<BattleCardBase>();
			if (PlayerMlgCtrl != null && !battleMgr.BattlePlayer.IsNullView)
			{
				List<int> indexes = null;
				PlayerMlgCtrl.GetAbandonCardList(battleMgr, ref cards, ref indexes);
			}
			cards = cards ?? new List<BattleCardBase>();
			cards.AddRange(AbandonList.Where(c => !cards.Contains(c) && battleMgr.BattlePlayer.HandCardList.Contains(c)));
			return cards;
		}

		/// <summary>
		/// The cards the enemy gives back (its AI chooses).
		/// </summary>
		protected virtual List<BattleCardBase> GetEnemyAbandonCards(BattleMgrBase battleMgr)
		{
			var cards = new List<BattleCardBase>();
			if (battleMgr._EnemyAI != null)
			{
				battleMgr._EnemyAI.Mulligan(cards, battleMgr.BattleEnemy, battleMgr.BattlePlayer);
			}
			return cards.Where(c => battleMgr.BattleEnemy.HandCardList.Contains(c)).Distinct().ToList();
		}
	}
}
