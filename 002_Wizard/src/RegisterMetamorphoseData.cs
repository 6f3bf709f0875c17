/*
 * Builds the outgoing record for a card transformation. The constructor resolves the target card
 * ID, switching to the foil variant when asked. MakeSendData then packs the place index, the
 * target ID and the side into a string-keyed dictionary.
 */
using System;
using System.Collections.Generic;

public class RegisterMetamorphoseData : RegisterActionBase
{
	/// <summary>
	/// Only the member names reach the wire, because MakeSendData uses ToString() of each as a key,
	/// so renaming a member changes the key that is sent.
	/// </summary>
	public enum MetamorphoseListParameter
	{
		idx= 0,	//場所インデックス.
		after=1	,//変身内容
		card_id=2,//変身先のカードID.
		isSelf = 3,//フラグ.
	}

	int _afterId;
	
	/// <summary> コンストラクタ </summary>
	public RegisterMetamorphoseData(int baseCardId ,int index, BattleCardBase skillCard,bool isSelf, bool isFoil )
	{
		var afterId = baseCardId;
		// With isFoil, baseCardId is looked up first and its FoilCardId becomes the ID resolved
		// below; otherwise baseCardId is used directly.
		if( isFoil )
		{
			// FOIL候補のカードから取得する.
			var master = Wizard.CardMaster.GetInstance();
			// 変身先の情報を取得する
			var foilParam = master.GetCardParameterFromId( baseCardId );
			afterId = foilParam.FoilCardId;
		}
		
		SkillCard = skillCard;

		// カードIDから変身先のカードを取得する.
		Wizard.CardMaster.CardParameter cardParameter = Wizard.CardMaster.GetInstance().GetCardParameterFromId( afterId );
		Index = index;
		_afterId = cardParameter.CardId;
		IsSelf = isSelf;
	}

	/// <summary>  カード配置インデックス </summary>
	public int Index{get; private set;}
	/// <summary>  自分sideの処理か </summary>
	public bool IsSelf{get; private set;}

	/// <summary> 変身させるカード </summary>
	public BattleCardBase SkillCard { get; private set; }

	/// <summary> 送信データ作成 </summary>
	public override Dictionary<string,object> MakeSendData()
	{
		// 送信用リスト.
		var sendList = new Dictionary<string,object>();
		// インデックスが有効なら登録する
		if( Index != -1 )
		{
			// An Index of -1 stands for no place, so the idx key is left out entirely.
			sendList.Add(MetamorphoseListParameter.idx.ToString(), Index);
		}

		// The target ID is nested one level down, under the after key, rather than sent at the top
		// level.
		var afterInfo = new Dictionary<string, object>();
		// カードIDを登録する
		afterInfo.Add(MetamorphoseListParameter.card_id.ToString(), _afterId );

		// 変身先のカード情報を送る.
		sendList.Add(MetamorphoseListParameter.after.ToString(),afterInfo );

		// 自分sideの処理か
		sendList.Add(MetamorphoseListParameter.isSelf.ToString(),IsSelf ? 1 : 0);


		
		return sendList;
	}
}
