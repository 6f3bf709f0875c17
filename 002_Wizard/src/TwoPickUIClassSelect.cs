/*
 * Connects the shared 2Pick class-selection flow to this UI. It supplies the parent object, the
 * list of assets to load and the class candidates from Data.TwoPickInfo, and it sends the chosen
 * class through TaskManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// 2Pick専用のクラス選択管理スクリプト(UI用)
/// </summary>
public class TwoPickUIClassSelect : TwoPickClassSelectBase
{
	protected override GameObject GetUIBaseGameObject ()
	{
		return this.ParentObject;
	}


	protected override List<string> GetLoadAssetList ()
	{
		return this.LoadAssetList;
	}


	protected override Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateClass GetClassInfo ()
	{
		return Data.TwoPickInfo.classInfo;
	}


	protected override void SetBackButton ()
	{
		// Pressing back from this screen returns to the MyPage view.
		UIManager.GetInstance ().SetBackButtonEvent (this.GetUIBaseGameObject (), UIManager.ViewScene.MyPage, null);

	}


	protected override void ConnectTask (GameObject sendObj, string msg, int classId)
	{
		TaskManager.GetInstance ().StartArenaClassCharaChooseData (sendObj, msg, classId);
	}
}
