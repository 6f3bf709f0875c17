using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The pack opening of the card pack shop: after a purchase it builds the opened cards
/// (Data.PackOpen), shows them one by one unless opening is skipped, and reopens the shop with
/// the result dialog.
/// </summary>
public class CardPackManager : MonoBehaviour
{
	/// <summary>Seconds each opened card is shown.</summary>
	private const float CARD_SHOW_TIME = 0.5f;

	[SerializeField]
	private GameObject _cardRoot;

	[SerializeField]
	private UIButton _skipButton;

	private bool _isSkip;

	private GachaUI _gachaUI;

	/// <summary>Prepares an opening; onReady runs once the shop may hide its top.</summary>
	public void Init(bool isSkipOpen, GachaUI gachaUI, Action onReady)
	{
		_isSkip = isSkipOpen;
		_gachaUI = gachaUI;
		if (_skipButton != null)
		{
			EventDelegate.Set(_skipButton.onClick, delegate
			{
				_isSkip = true;
			});
		}
		if (onReady != null)
		{
			onReady();
		}
	}

	public void StartInstantiateCardPack(PackConfig packConfig)
	{
		StartCoroutine(OpenCardPack(packConfig));
	}

	private IEnumerator OpenCardPack(PackConfig packConfig)
	{
		UIManager uIManager = UIManager.GetInstance();
		List<int> list = new List<int>();
		foreach (CardPack item in Wizard.Data.PackOpen.data.pack_list)
		{
			list.Add(item.card_id);
		}
		GameObject returnObj = (_cardRoot != null) ? _cardRoot : base.gameObject;
		uIManager.CardLoadGachaPack(returnObj, list, base.gameObject.layer, true, (packConfig._sleeve_id != 0) ? packConfig._sleeve_id : DeckData.DEFAULT_SLEEVE_ID);
		uIManager.closeInSceneLoading();
		uIManager.CreatFadeOpen();
		while (!uIManager.isCardCreatEnd())
		{
			yield return null;
		}
		Debug.Log("[CardPack] opened " + packConfig.gacha_title + ": " + string.Join(", ", list.ConvertAll(CardName).ToArray()));
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_GACHA_OPEN);
		List<UIBase_CardManager.CardObjData> cardList2DObjs = uIManager.getCardList2DObjs();
		for (int i = 0; i < cardList2DObjs.Count; i++)
		{
			cardList2DObjs[i].CardObj.SetActive(true);
			if (!_isSkip)
			{
				yield return new WaitForSeconds(CARD_SHOW_TIME);
			}
		}
		for (int j = 0; j < cardList2DObjs.Count; j++)
		{
			cardList2DObjs[j].CardObj.SetActive(false);
		}
		_gachaUI.m_IsResult = true;
		// The shop was covered by the opening: it opens again (not closed, which would drop it) and
		// shows the result.
		_gachaUI.gameObject.SetActive(false);
		UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
		changeViewSceneParam.IsInactive_AllView = false;
		changeViewSceneParam.IsDestroy_CurrentView = false;
		changeViewSceneParam.IsFadeout = false;
		uIManager.ChangeViewScene(UIManager.ViewScene.Gacha, changeViewSceneParam);
	}

	private static string CardName(int cardId)
	{
		CardMaster.CardParameter card = CardMaster.GetInstance().GetCardParameterFromId(cardId);
		return (card != null) ? card.CardName : cardId.ToString();
	}
}
