/*
 * Connects the shared 2Pick card-selection flow to this UI. The chosen class and skin come from
 * the TwoPickUI singleton, and the deck and candidate cards come from Data.TwoPickInfo. The chosen
 * card is sent through TaskManager, and once the end effect finishes the TwoPickUI step moves on
 * to SCENE_BATTLE_OK.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// 2Pick専用のカード選択管理クラス(UI用)
/// </summary>
public class TwoPickUICardSelect : TwoPickCardSelectBase
{
	protected override CardBasePrm.ClanType GetSelectedClassId ()
	{
		// The stored class id is an int and is cast to the clan enum the base class expects.
		return (CardBasePrm.ClanType)TwoPickUI.GetInstance ().selectClassId;
	}


	protected override int GetSelectedSkinId ()
	{
		return TwoPickUI.GetInstance ().selectSkinId;
	}


	protected override Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck GetDeckInfo ()
	{
		return Data.TwoPickInfo.deckInfo;
	}


	protected override Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo GetCardInfo ()
	{
		return Data.TwoPickInfo.candidateCardInfo;
	}


	protected override void CardSelectEndAction ()
	{
		// カード選択の終了演出が終わったら呼ばれる処理
		TwoPickUI.GetInstance ().Step = TwoPickUI.STEP.SCENE_BATTLE_OK;
	}


	protected override void ConnectTask (int selectedCardId)
	{
		// The task reports back to this GameObject through the message name "returnPost".
		TaskManager.GetInstance ().StartArenaCardChooseTaskData (this.gameObject, "returnPost", 1, selectedCardId);

	}
}
