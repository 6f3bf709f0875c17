using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The received side of a network battle's board: the message being played, the flags of the
/// turn hand-over, and the matching of the sender's hand and deck in this client's copy of that
/// side (cards are known by their index, which both clients give each side's cards alike).
/// </summary>
public class NetworkBattleData
{
	protected readonly BattleMgrBase _battleMgr;
	private NetworkBattleReceiver.ReceiveData _receiveData = new NetworkBattleReceiver.ReceiveData();

	/// <summary>The opponent's turn-end actions were received (the turn may pass).</summary>
	public bool isReceiveTurnEndAction;

	/// <summary>The player's mulligan was made (sent, or read back from the log).</summary>
	public bool isPlayerMulliganEnd;

	/// <summary>A judge was sent after a turn end; the next turn start is awaited.</summary>
	public bool receiveJudgeToReturnTurnStartFlag;

	public NetworkBattleData(BattleMgrBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	public NetworkBattleReceiver.ReceiveData GetReceiveData()
	{
		return _receiveData;
	}

	/// <summary>Takes the message about to be played.</summary>
	public void SetReceiveData(NetworkBattleReceiver.ReceiveData receiveData)
	{
		BeforeSettingReceiveData();
		_receiveData = receiveData;
	}

	/// <summary>Runs before a received message is taken.</summary>
	public virtual void BeforeSettingReceiveData()
	{
	}

	/// <summary>
	/// Sets who moved first from the network user info, for a battle rebuilt without its
	/// opening (a recovery).
	/// </summary>
	protected void SetEnemyFirstTurn()
	{
		_battleMgr.m_FirstFlg = GameMgr.GetIns().GetNetworkUserInfoData().TurnState != (int)NetworkUserInfoData.TurnPlayerState.My;
	}

	/// <summary>The side that sent a message (isPlayer: the viewing side).</summary>
	public BattlePlayerBase GetActor(NetworkBattleReceiver.ReceiveData receiveData)
	{
		return _battleMgr.GetBattlePlayer(receiveData.isPlayer);
	}

	/// <summary>A card of a side by its index, in any zone (the leader included).</summary>
	public static BattleCardBase FindCard(BattlePlayerBase side, int index)
	{
		if (side.Class != null && side.Class.Index == index)
		{
			return side.Class;
		}
		foreach (var zone in new[] { side.HandCardList, side.InPlayCards, side.DeckCardList, side.CemeteryList, side.BanishList })
		{
			BattleCardBase card = zone.FirstOrDefault(c => c.Index == index);
			if (card != null)
			{
				return card;
			}
		}
		return null;
	}

	/// <summary>A card an action names: isSelf tells whether it is the actor's own.</summary>
	public static BattleCardBase FindTarget(BattlePlayerBase actor, int index, bool isSelf)
	{
		return FindCard(isSelf ? actor : actor.Opponent, index);
	}

	/// <summary>The cards an action's skills picked.</summary>
	public static List<BattleCardBase> FindTargets(BattlePlayerBase actor, IEnumerable<KeyValuePair<int, bool>> targets)
	{
		var list = new List<BattleCardBase>();
		foreach (var target in targets)
		{
			BattleCardBase card = FindTarget(actor, target.Key, target.Value);
			if (card != null)
			{
				list.Add(card);
			}
		}
		return list;
	}

	/// <summary>
	/// Makes sure the actor's copy holds the card it plays in its hand (the copy's hand may hold
	/// other cards than the sender's).
	/// </summary>
	public VfxBase BringToHand(BattlePlayerBase side, int index, int cardId, IList<int> keepIndexes)
	{
		var cardData = new CardDataModel();
		cardData.Index = index;
		cardData.CardId = cardId;
		return CreateReplaceReceivedCard(cardData).Replace(side, keepIndexes);
	}

	protected virtual ReplaceReceivedCard CreateReplaceReceivedCard(CardDataModel cardData)
	{
		return new ReplaceReceivedCard(_battleMgr, cardData.Index, cardData.CardId, cardData.playCardCost, cardData.AddAtk, cardData.AddLife, cardData.Clan, cardData.SetClan);
	}

	/// <summary>
	/// Orders a side's hand and deck as the sender listed them (after its action): cards of the
	/// lists found in this copy's hand or deck move there, in the listed order.
	/// </summary>
	public VfxBase SyncZones(BattlePlayerBase side, IList<int> hand, IList<int> deck)
	{
		if (hand == null || deck == null)
		{
			return NullVfx.GetInstance();
		}
		var vfx = SequentialVfxPlayer.Create();
		// Cards the copy holds in hand that the sender does not go back to the deck first.
		foreach (int index in hand)
		{
			if (!side.HandCardList.Any(c => c.Index == index))
			{
				BattleCardBase inDeck = side.DeckCardList.FirstOrDefault(c => c.Index == index);
				if (inDeck != null)
				{
					vfx.Register(BringToHand(side, index, inDeck.CardId, hand));
				}
			}
		}
		var handOrder = hand.ToList();
		side.HandCardList.Sort((a, b) => Order(handOrder, a.Index).CompareTo(Order(handOrder, b.Index)));
		var deckOrder = deck.ToList();
		side.DeckCardList.Sort((a, b) => Order(deckOrder, a.Index).CompareTo(Order(deckOrder, b.Index)));
		return vfx;
	}

	private static int Order(List<int> order, int index)
	{
		int position = order.IndexOf(index);
		return position < 0 ? int.MaxValue : position;
	}
}
