using System.Collections.Generic;

/// <summary> HP変更を配信する <summary>
public class RegisterPlayerParameter : RegisterActionBase
{
	/// <summary>
	/// The member name is sent as the key, so renaming addLife changes the payload.
	/// </summary>
	public enum ClassCaharaParameter
	{
		addLife,
	}

	int _addLife;
	bool _isSelf;
	
	/// <summary> コンストラクタ </summary>
	/// <param name="life"> 変更するライフ量 </param>
	/// <param name="self"> 自分sideの処理か </param>
	public RegisterPlayerParameter( int life ,bool self )
	{
		// This is the amount of change, sent with its sign as given.
		_addLife = life;
		_isSelf = self;
	}
	
	/// <summary> 送信データ作成 </summary>
	public override Dictionary<string,object> MakeSendData()
	{
		var result = new Dictionary<string,object>
		{
			{ ClassCaharaParameter.addLife.ToString(), _addLife },
			{ RealTimeNetworkBattleAgent.NetworkPram.isSelf.ToString(), _isSelf ? 1 : 0 },
		};

		return result;
	}
}
