/*
 * Fills one shop plate for a sleeve product. SetData stores the product and shows its shortened
 * name. It builds the reward items under _rewardParent through the base class's SetRewardItems,
 * then moves them into a layout picked by how many sleeves and emblems they include. It then
 * rewires the buy button and sleeve-image tap to the given callbacks, fills the cost labels, and
 * shows either the buy button or the purchased label. _SetBuyButton reads ProductInfo, so
 * ProductInfo must be set before it runs, as SetData does.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;

public class CardSleevePlate : CardSleeveRewardBase {
	/// <summary>
	/// Depth given to the first sleeve texture, with each later sleeve one lower, so earlier
	/// sleeves draw in front. For example, three sleeves get depths 13, 12 and 11.
	/// </summary>
	private const int SLEEVE_DEPTH_FRONT = 13;

	[SerializeField] private UIEventListener _eventListenerSleeveImage = null;
	[SerializeField] private UILabel _labelFree = null;
	[SerializeField] private UILabel _labelCostCrystal = null;
	[SerializeField] private UILabel _labelCostRupy = null;
	[SerializeField] private UIButton m_BtnBuy = null;
	[SerializeField] private UILabel m_LabelBuy = null;
	[SerializeField] private UILabel m_LabelPurchased = null;
	[SerializeField] private UILabel _LabelProductName = null;
	[SerializeField] private GameObject _rewardParent = null;
	/// <summary>
	/// Each layout field serves a reward list with the sleeve and emblem counts in its name.
	/// SetRewardLayout picks one through its table.
	/// </summary>
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem0 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve2_Emblem0 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve3_Emblem0 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve4_Emblem0 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem1 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem2 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem3 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve0_Emblem4 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem1 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem2 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve1_Emblem3 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve2_Emblem1 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve2_Emblem2 = null;
	[SerializeField] private CardSleevePlateRewardLayout _layout_Sleeve3_Emblem1 = null;

	/// <summary>
	/// Assigned in SetData and read by _SetBuyButton to choose the buy label text.
	/// </summary>
	public SleeveProductInfo ProductInfo{ get; private set; }

	/// <summary>
	/// The purchased label text is set once here. SetData only toggles its visibility.
	/// </summary>
	private void Start() {
		m_LabelPurchased.text = Wizard.Data.SystemText.Get("Shop_0100");
	}

	public void SetData(Wizard.Scripts.Network.Data.TaskData.SleevePurchase.SleeveProductInfo productInfo, 
		EventDelegate onPushBuyBtnCallback = null, Action onTapSleeveImage = null) {
		ProductInfo = productInfo;

		_LabelProductName.text = ShopCommonUtility.TrimProductName(productInfo.saleInfo.name, 18);

		SetRewardLayout(SetRewardItems(productInfo.rewardInfoList,_rewardParent));
		// Clearing first means a reused plate that gets SetData again keeps only the latest buy
		// callback.
		m_BtnBuy.onClick.Clear();
		m_BtnBuy.onClick.Add(onPushBuyBtnCallback);

		// The tap handler is replaced on every SetData, so only the most recent onTapSleeveImage
		// runs.
		_eventListenerSleeveImage.onClick = null;
		_eventListenerSleeveImage.onClick = (obj) => { onTapSleeveImage.Call(); };

		ShopCommonUtility.SetCostInfo(productInfo.saleInfo, _labelCostCrystal, _labelCostRupy, _labelFree);

		// An unpurchased product gets an enabled buy button. A purchased one hides the button and
		// shows the purchased label.
		_SetBuyButton(!productInfo.is_purchased);
	}

	private void SetRewardLayout(List<CardSleeveRewardItem> rewardList) {
		// Only SLEEVE and EMBLEM items are counted to pick the layout, but the whole list is
		// passed on, and the layout acts only if its slot count equals the full list length.
		var sleeveObjs = rewardList.FindAll(a => a.Info.Type == (int)TASK_ITEM_TYPE.SLEEVE);
		int sleeves = sleeveObjs.Count;
		int emblems = rewardList.FindAll(a => a.Info.Type == (int)TASK_ITEM_TYPE.EMBLEM).Count;
		int depth = SLEEVE_DEPTH_FRONT;
		for (int i = 0; i < sleeves; i++) {
			sleeveObjs[i].RewardTexture.depth = depth;
			depth--;
		}
		// The table is indexed [sleeves][emblems]. For 1 sleeve and 2 emblems it picks
		// _layout_Sleeve1_Emblem2. A null cell means no layout for that mix, and the items stay
		// where SetRewardItems placed them.
		CardSleevePlateRewardLayout[][] _layouts = new CardSleevePlateRewardLayout[][]{
			new CardSleevePlateRewardLayout[]{null, _layout_Sleeve0_Emblem1, _layout_Sleeve0_Emblem2,_layout_Sleeve0_Emblem3,_layout_Sleeve0_Emblem4},
			new CardSleevePlateRewardLayout[]{_layout_Sleeve1_Emblem0, _layout_Sleeve1_Emblem1, _layout_Sleeve1_Emblem2,_layout_Sleeve1_Emblem3, null},
			new CardSleevePlateRewardLayout[]{_layout_Sleeve2_Emblem0, _layout_Sleeve2_Emblem1, _layout_Sleeve2_Emblem2, null, null},
			new CardSleevePlateRewardLayout[]{_layout_Sleeve3_Emblem0, _layout_Sleeve3_Emblem1, null, null, null},
			new CardSleevePlateRewardLayout[]{_layout_Sleeve4_Emblem0, null, null, null, null}
		};

		if (_layouts[sleeves][emblems] != null) {
			_layouts[sleeves][emblems].SetRewardObjs(rewardList);
		}
	}

	private void _SetBuyButton(bool isEnable) {
		if (isEnable) {
			m_BtnBuy.gameObject.SetActive(true);
			m_BtnBuy.isEnabled = true;
			m_LabelPurchased.gameObject.SetActive(false);
			// Free products get the Shop_0099 label; paid ones get Shop_0095.
			if(ProductInfo.saleInfo.isFree) {
				m_LabelBuy.text = Wizard.Data.SystemText.Get("Shop_0099");
			}else {
				m_LabelBuy.text = Wizard.Data.SystemText.Get("Shop_0095");
			}
		} else {
			m_BtnBuy.gameObject.SetActive(false);
			m_LabelPurchased.gameObject.SetActive(true);
		}
	}
}
