/*
 * Records a card moving from one place state to another and serializes it for sending. The
 * constructor logs the move, and SetToPlace can change the destination afterwards. MakeSendData
 * always sends from, to and side, and adds idx, is_open and skillTarget only when they apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary> カードの状態変更登録 </summary>
public class RegisterStateChangeCard : RegisterActionBase
{
	bool _isOpen;
	public int SkillTarget;

	/// <summary> コンストラクタ </summary>
	public RegisterStateChangeCard(BattleCardBase Card, RealTimeNetworkBattleAgent.NetworkCardPlaceState from, RealTimeNetworkBattleAgent.NetworkCardPlaceState to, bool isOpen = false)
	{
		StateCard = Card;
		FromPlaceState = from;
		ToPlaceState = to;
		_isOpen = isOpen;
		AddActionLog("Add RegisterStateChangeCard ", Card, FromPlaceState, ToPlaceState);
	}

	public BattleCardBase StateCard { get; private set; }
	public RealTimeNetworkBattleAgent.NetworkCardPlaceState FromPlaceState { get; private set; }
	public RealTimeNetworkBattleAgent.NetworkCardPlaceState ToPlaceState { get; private set; }

	/// <summary> 送信データ作成 </summary>
	public override Dictionary<string, object> MakeSendData()
	{
		var sendList = new Dictionary<string, object>();

		// カードのインデックスが取得できれば登録する.
		if ( !isNotIndex )
		{
			sendList.Add(RealTimeNetworkBattleAgent.MoveListParam.idx.ToString(), StateCard.Index);
		}

		sendList.Add(RealTimeNetworkBattleAgent.MoveListParam.from.ToString(), (int)FromPlaceState);
		sendList.Add(RealTimeNetworkBattleAgent.MoveListParam.to.ToString(), (int)ToPlaceState);

		// Side is read from the card's IsPlayer when the data is built, not taken from a
		// constructor flag; it is sent as 1 for true and 0 for false.
		sendList.Add(RealTimeNetworkBattleAgent.MoveListParam.isSelf.ToString(), StateCard.IsPlayer ? 1 : 0);

		// カードがオープンする場合.
		if (_isOpen)
		{
			sendList.Add(RealTimeNetworkBattleAgent.MoveListParam.is_open.ToString(), 1);
		}
		
		// ターゲットが入ってたら送る
		if( SkillTarget != 0 )
		{
			// SkillTarget defaults to 0, which here means unset; unlike the other values it is
			// sent as a string, so 42 becomes "42".
			sendList.Add(RealTimeNetworkBattleAgent.MoveListParam.skillTarget.ToString(), SkillTarget.ToString());
		}

		return sendList;
	}
	
	/// <summary>
	/// Changing ToPlaceState here affects only later MakeSendData calls, while the log written in
	/// the constructor already holds the original destination.
	/// </summary>
	public void	SetToPlace(RealTimeNetworkBattleAgent.NetworkCardPlaceState place)
	{
		ToPlaceState = place;
	}
}
