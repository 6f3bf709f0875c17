/*
 * Records a token card placed into a place state. MakeSendData reads the card's Index, CardId and
 * IsPlayer at send time, so changes made to the card after construction are what get sent.
 */
using System;
using System.Collections.Generic;

public class RegisterToken : RegisterActionBase
{
	public RegisterToken(BattleCardBase Card,  RealTimeNetworkBattleAgent.NetworkCardPlaceState status)
	{
		CardObj = Card;
		ToPlaceState = status;
	}

	public BattleCardBase CardObj { get; private set; }
	public RealTimeNetworkBattleAgent.NetworkCardPlaceState ToPlaceState { get; private set; }

	/// <summary> 送信データ作成 </summary>
	public override Dictionary<string, object> MakeSendData()
	{
		var result = new Dictionary<string, object>
		{
			{ RealTimeNetworkBattleAgent.MoveListParam.idx.ToString(), CardObj.Index },
			{ RealTimeNetworkBattleAgent.MoveListParam.card_id.ToString(), CardObj.CardId },
			{ RealTimeNetworkBattleAgent.MoveListParam.to.ToString(), (int)ToPlaceState },
			{ RealTimeNetworkBattleAgent.MoveListParam.isSelf.ToString(), CardObj.IsPlayer ? 1 : 0 },
		};

		return result;
	}
}
