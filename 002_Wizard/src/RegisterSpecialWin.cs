using System.Collections.Generic;

/// <summary> 特殊勝利を配信する <summary>
public class RegisterSpecialWin : RegisterActionBase
{
	bool _isSelf;

	/// <summary> コンストラクタ </summary>
	/// <param name="isSelf"> 自分sideの処理か </param>
	public RegisterSpecialWin( bool isSelf )
	{
		_isSelf = isSelf;
	}
	
	/// <summary> 送信データ作成 </summary>
	public override Dictionary<string,object> MakeSendData()
	{
		// The payload holds only the side flag, 1 for self and 0 otherwise.
		var result = new Dictionary<string,object>
		{
			{ RealTimeNetworkBattleAgent.NetworkPram.isSelf.ToString(), _isSelf ? 1 : 0 },
		};

		return result;
	}

}
