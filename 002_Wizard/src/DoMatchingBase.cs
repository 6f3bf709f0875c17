/*
 * Base class for matching requests. It turns off the built-in timeout, HTTP status and result-code
 * popups. Subclasses call SettingDoMatchingData from Parse after a successful base parse, and it
 * copies the response's data fields into a new DoMatchingDetail held in Wizard.Data.
 */
using UnityEngine;

public class DoMatchingBase : Wizard.BaseTask
{
	public DoMatchingBase()
	{
		//リトライしない
		SkipCuteTimeOutPopup();
		SkipCuteHttpStatusErrorPopup();
		SkipAllCuteResultCodeCheckErrorPopup();
	}

	protected void SettingDoMatchingData()
	{
		//通信の結果をセット.
		Wizard.Data.DoMatchingDetail.data = new DoMatchingDetail();
		// A new detail object replaces the old one on every call, so no field from an earlier
		// matching response survives.
		Wizard.Data.DoMatchingDetail.data.matchingState = ResponseData["data"]["matching_state"].ToInt();
		Wizard.Data.DoMatchingDetail.data.timeoutPeriod = ResponseData["data"]["timeout_period"].ToInt();
		Wizard.Data.DoMatchingDetail.data.retryPeriod = ResponseData["data"]["retry_period"].ToInt();
		
		// battle_id may be missing from the response, and then it is stored as an empty string.
		if ( ResponseData["data"].Keys.Contains( "battle_id" ) == true )
		{
			Wizard.Data.DoMatchingDetail.data.battleId = ResponseData["data"]["battle_id"].ToString();
		}
		else
		{
			Wizard.Data.DoMatchingDetail.data.battleId = string.Empty;
		}
		Wizard.Data.DoMatchingDetail.data.nodeServerUrl = ResponseData["data"]["node_server_url"].ToString();


	}



}
