/*
 * Base class for finish-load requests. It turns off the built-in error popups and writes the
 * response's matching_state onto the existing DoMatchingDetail, so a matching response must
 * already have created that detail.
 */
using UnityEngine;

public class FinishLoadTaskBase : Wizard.BaseTask
{
	public FinishLoadTaskBase()
	{
		//リトライしない
		SkipCuteTimeOutPopup();
		SkipCuteHttpStatusErrorPopup();
		SkipAllCuteResultCodeCheckErrorPopup();
	}


	//マッチングデータ更新のセット.
	protected void SettingFinishLoadData()
	{
		//通信の結果をセット.
		Wizard.Data.DoMatchingDetail.data.finishLoadTask_MatchingState = ResponseData["data"]["matching_state"].ToInt();
	}



}
