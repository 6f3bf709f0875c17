using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle
{
	/// <summary>
	/// One side's mulligan: its opening cards, the ones chosen for the exchange, and the shown
	/// exchange itself.
	/// </summary>
	public abstract class MulliganCtrlBase
	{
		protected readonly BattlePlayerBase _player;
		protected readonly MulliganInfoControl _mulliganInfo;
		protected readonly MulliganViewBase _mulliganView;

		/// <summary>The opening cards in the order they stand in the keep zone.</summary>
		protected List<BattleCardBase> _firstDrawList = new List<BattleCardBase>();
		protected readonly List<BattleCardBase> _abandonList = new List<BattleCardBase>();
		protected List<int> _mulliganAfterCardIndexList = new List<int>();
		/// <summary>Whether the cards' faces stay down during the mulligan.</summary>
		protected bool _isHideCard;

		private List<BattleCardBase> _exchangedOldCards;
		private List<BattleCardBase> _exchangedNewCards;

		protected MulliganCtrlBase(BattlePlayerBase player, MulliganInfoControl mulliganInfo, bool isPlayer)
		{
			_player = player;
			_mulliganInfo = mulliganInfo;
			_mulliganView = new MulliganViewBase(mulliganInfo, isPlayer);
		}

		public MulliganViewBase MulliganView { get { return _mulliganView; } }

		/// <summary>The opening cards; until the mulligan starts, the side's hand.</summary>
		public List<BattleCardBase> GetFirstDrawList()
		{
			if (_firstDrawList.Count == 0)
			{
				_firstDrawList = _player.HandCardList.ToList();
			}
			return _firstDrawList;
		}

		/// <summary>The cards chosen for the exchange, in keep zone order.</summary>
		public IList<BattleCardBase> AbandonCards
		{
			get { return _firstDrawList.Where(c => _abandonList.Contains(c)).ToList(); }
		}

		/// <summary>
		/// Lines the side's opening hand (drawn by the mulligan manager) up in the keep zone,
		/// loading the cards first.
		/// </summary>
		public virtual VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
		{
			_firstDrawList = _player.HandCardList.ToList();
			_abandonList.Clear();
			_exchangedOldCards = null;
			_exchangedNewCards = null;

			var load = ParallelVfxPlayer.Create();
			foreach (var card in _firstDrawList)
			{
				load.Register(card.LoadResource());
			}
			var vfx = SequentialVfxPlayer.Create();
			vfx.Register(load);
			if (_isHideCard)
			{
				vfx.Register(HandViewBase.CreateHideCardMeshesVfx(_firstDrawList.ToList()));
			}
			vfx.Register(_mulliganView.SortFirstDrawsToKeepZone(_firstDrawList));
			return vfx;
		}

		public bool IsAbandonCard(BattleCardBase card)
		{
			return _abandonList.Contains(card);
		}

		/// <summary>Chooses an opening card for the exchange.</summary>
		public void RegisterAbandonCard(BattleCardBase card)
		{
			if (GetFirstDrawList().Contains(card) && !_abandonList.Contains(card))
			{
				_abandonList.Add(card);
			}
		}

		/// <summary>Keeps an opening card after all.</summary>
		public void UnregisterAbandonCard(BattleCardBase card)
		{
			_abandonList.Remove(card);
		}

		/// <summary>The chosen cards and their places in the keep zone, in keep zone order.</summary>
		public void GetAbandonCardList(BattleMgrBase battleMgr, ref List<BattleCardBase> changeCardList, ref List<int> changeCardIndex)
		{
			changeCardList = new List<BattleCardBase>();
			changeCardIndex = new List<int>();
			GetFirstDrawList();
			for (int i = 0; i < _firstDrawList.Count; i++)
			{
				if (_abandonList.Contains(_firstDrawList[i]))
				{
					changeCardList.Add(_firstDrawList[i]);
					changeCardIndex.Add(i);
				}
			}
		}

		/// <summary>Moves the card to its place in the keep zone, or in the abandon zone.</summary>
		public VfxBase MoveCardToStaticPosition(BattleCardBase card, int index, bool isAbandon)
		{
			return _mulliganView.MoveCardToZone(card, index, isAbandon);
		}

		public void SetMulliganAfterCardIndexList(List<int> list)
		{
			_mulliganAfterCardIndexList = list ?? new List<int>();
		}

		/// <summary>Hand indexes of the cards after the exchange.</summary>
		public List<int> GetMulliganAfterCardIndexList()
		{
			return _mulliganAfterCardIndexList;
		}

		/// <summary>
		/// Exchanges the chosen cards with cards from the deck; once per mulligan.
		/// </summary>
		public void DrawFirstMulliganCard()
		{
			GetFirstDrawList();
			if (_exchangedOldCards != null)
			{
				return;
			}
			_exchangedOldCards = AbandonCards.ToList();
			_exchangedNewCards = _player.Mulligan(_exchangedOldCards);
			_mulliganAfterCardIndexList = _player.HandCardList.Select(c => c.Index).ToList();
		}

		/// <summary>
		/// Shows the given cards going back to the deck and the new ones taking their places. When
		/// this side has not exchanged them itself (DrawFirstMulliganCard), the mulligan manager
		/// has, and the new cards are read from the hand in the places of the old ones.
		/// </summary>
		public VfxBase SubmitMulliganVfx(List<BattleCardBase> changeCardList)
		{
			GetFirstDrawList();
			var oldCards = _exchangedOldCards ?? changeCardList;
			var newList = new Dictionary<int, BattleCardBase>();
			for (int i = 0; i < oldCards.Count; i++)
			{
				int index = _firstDrawList.IndexOf(oldCards[i]);
				if (index < 0)
				{
					continue;
				}
				if (_exchangedNewCards != null)
				{
					newList[index] = _exchangedNewCards[i];
				}
				else if (index < _player.HandCardList.Count)
				{
					newList[index] = _player.HandCardList[index];
				}
			}
			return _MulliganSwap(newList, oldCards);
		}

		protected abstract VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList);

		/// <summary>
		/// The old cards go back to the deck, the new ones are drawn into their places, and every
		/// opening card settles in the keep zone.
		/// </summary>
		protected VfxBase _CardSwapAndMoveToStaticPositionVfx(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList, bool isPlayer, bool isHideCard)
		{
			var positions = newList.Keys.ToList();
			var newCards = positions.Select(i => newList[i]).ToList();
			foreach (var pair in newList)
			{
				if (pair.Key >= 0 && pair.Key < _firstDrawList.Count)
				{
					_firstDrawList[pair.Key] = pair.Value;
				}
			}
			_abandonList.Clear();

			var vfx = SequentialVfxPlayer.Create();
			if (newCards.Count > 0)
			{
				vfx.Register(new PlayerMulliganSwapVfx(newCards, positions, oldList, isPlayer));
				if (isHideCard)
				{
					vfx.Register(HandViewBase.CreateHideCardMeshesVfx(newCards));
				}
			}
			var settle = ParallelVfxPlayer.Create();
			var keepZone = _mulliganInfo.GetZone(isPlayer, false);
			for (int i = 0; i < _firstDrawList.Count; i++)
			{
				settle.Register(MulliganViewBase.MoveCardToMulliganZone(_firstDrawList[i], keepZone, i, _mulliganInfo));
			}
			vfx.Register(settle);
			return vfx;
		}
	}
}
