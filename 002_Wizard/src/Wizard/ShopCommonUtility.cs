using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// What the shop pages share: the purchase confirm, success and crystal shortage popups, the
	/// cost checks and labels, and the names and images of the rewards a product gives.
	/// </summary>
	public static class ShopCommonUtility
	{
		/// <summary>How a product is paid; sent to the server as its integer value.</summary>
		public enum SalesType
		{
			free = 0,
			crystal = 1,
			rupy = 2,
		}

		/// <summary>
		/// The base of a purchase confirm popup: a buy and a cancel button, the buy button running
		/// onPushBuy. Callers set its title and put the confirm panel in it.
		/// </summary>
		public static DialogBase CreateBasePopupPurchaseConfirm(EventDelegate onPushBuy)
		{
			SystemText systemText = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(systemText.Get("Shop_0082"));
			dialog.SetButtonDelegate(onPushBuy);
			return dialog;
		}

		/// <summary>
		/// The confirm popup of buying a product with crystals or rupies: the cost, what is held and
		/// what is left after the purchase. Buying runs onPushBuy.
		/// </summary>
		public static DialogBase CreatePurchaseConfirmPopup(ShopCommonSaleInfo info, SalesType costType, PurchaseConfirm prefab, Action onPushBuy)
		{
			DialogBase dialog = CreateBasePopupPurchaseConfirm(new EventDelegate(() => onPushBuy()));
			PurchaseConfirm confirm = UnityEngine.Object.Instantiate(prefab);
			dialog.SetObj(confirm.gameObject);
			string description = Data.SystemText.Get("Shop_0047", new string[] { info.name.Replace("\n", string.Empty) });
			if (costType == SalesType.rupy)
			{
				confirm.SetRupyConfirmDialog(info.costRupy.Value, description, PlayerStaticData.UserRupyCount);
			}
			else
			{
				confirm.SetClystalConfirmDialog(info.costCrystal.Value, description, PlayerStaticData.UserCrystalCount);
			}
			return dialog;
		}

		/// <summary>The popup that a purchase of name has finished.</summary>
		public static DialogBase CreatePurchaseSuccess(string name)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetText(Data.SystemText.Get("Shop_0022", new string[] { name }));
			return dialog;
		}

		/// <summary>
		/// The popup that the crystals held are not enough; its first button opens the crystal
		/// purchase.
		/// </summary>
		public static DialogBase CreateCrystalShortagePopup()
		{
			SystemText systemText = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetTitleLabel(systemText.Get("Shop_0026"));
			dialog.SetText(systemText.Get("Shop_0027"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(systemText.Get("Shop_0003"));
			dialog.onPushButton1 = () =>
			{
				UIManager.GetInstance().creatBuyCrysytal(false);
			};
			return dialog;
		}

		/// <summary>
		/// Whether the user holds the product's cost in the currency chosen. Short of crystals, it
		/// calls onShortCrystal (which offers the crystal purchase). A free product is always
		/// affordable.
		/// </summary>
		public static bool IsHaveEnoughCost(ShopCommonSaleInfo info, SalesType costType, Action onShortCrystal)
		{
			switch (costType)
			{
			case SalesType.crystal:
				if (!info.costCrystal.HasValue || PlayerStaticData.UserCrystalCount < info.costCrystal.Value)
				{
					if (onShortCrystal != null)
					{
						onShortCrystal();
					}
					return false;
				}
				return true;
			case SalesType.rupy:
				return info.costRupy.HasValue && PlayerStaticData.UserRupyCount >= info.costRupy.Value;
			default:
				return info.isFree;
			}
		}

		/// <summary>Shows the product's prices: the crystal and rupy labels of the prices it has, or the free label.</summary>
		public static void SetCostInfo(ShopCommonSaleInfo info, UILabel labelCostCrystal, UILabel labelCostRupy, UILabel labelFree)
		{
			labelFree.gameObject.SetActive(info.isFree);
			labelCostCrystal.gameObject.SetActive(!info.isFree && info.costCrystal.HasValue);
			labelCostRupy.gameObject.SetActive(!info.isFree && info.costRupy.HasValue);
			if (info.costCrystal.HasValue)
			{
				labelCostCrystal.text = Data.SystemText.Get("Shop_0112", new string[] { info.costCrystal.Value.ToString() });
			}
			if (info.costRupy.HasValue)
			{
				labelCostRupy.text = info.costRupy.Value.ToString();
			}
		}

		/// <summary>Greys a buy button's label while the button is disabled.</summary>
		public static void SetButtonLabelStyle(UIButton button, UILabel label)
		{
			label.color = button.isEnabled ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE;
		}

		/// <summary>The product name cut to at most maxLength characters.</summary>
		public static string TrimProductName(string name, int maxLength)
		{
			if (string.IsNullOrEmpty(name) || name.Length <= maxLength)
			{
				return name;
			}
			return name.Substring(0, maxLength);
		}

		/// <summary>The name of what a reward gives (the sleeve, emblem, card ... itself).</summary>
		public static string GetRewardDetailName(ShopCommonRewardInfo info)
		{
			return ReceiveReward.getRewardName((Item.Id)info.Type, info.DetailId);
		}

		/// <summary>A reward's kind and its name with the count, for the supply lists.</summary>
		public static void GetRewardNames(ShopCommonRewardInfo info, out string type, out string name)
		{
			SystemText systemText = Data.SystemText;
			Item.Id itemId = (Item.Id)info.Type;
			switch (itemId)
			{
			case Item.Id.Sleeve:
				type = systemText.Get("Mail_0055");
				break;
			case Item.Id.Emblem:
				type = systemText.Get("Mail_0057");
				break;
			case Item.Id.Degree:
				type = systemText.Get("Mail_0056");
				break;
			case Item.Id.Skin:
				type = systemText.Get("Mail_0058");
				break;
			default:
				type = ReceiveReward.getRewardName(itemId, info.DetailId);
				break;
			}
			name = ReceiveReward.getTitle(itemId, info.DetailId, info.Num);
		}

		/// <summary>The name of an item (type, id) and its count, as the exchange shop shows a cost.</summary>
		public static void GetRewardNames(int type, int detailId, int num, out string detail, out string numText)
		{
			Item.Id itemId = (Item.Id)type;
			detail = ReceiveReward.getRewardName(itemId, detailId);
			if (itemId == Item.Id.Ticket)
			{
				Item item = Data.Master.ItemList.Find(data => data.detail_id == detailId);
				if (item != null)
				{
					detail = item.name;
				}
			}
			numText = num.ToString();
		}

		/// <summary>
		/// The image of a reward: the sleeve's texture, the emblem's or the item's thumbnail. With
		/// isLoadPath the path loads the asset, else it names it for the asset group download.
		/// </summary>
		public static string GetRewardImagePath(ShopCommonRewardInfo info, bool isLoadPath = false)
		{
			Cute.ResourcesManager resourcesManager = Cute.Toolbox.ResourcesManager;
			switch ((Item.Id)info.Type)
			{
			case Item.Id.Sleeve:
				return resourcesManager.GetAssetTypePath(info.DetailId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, isLoadPath);
			case Item.Id.Emblem:
				return resourcesManager.GetAssetTypePath(info.DetailId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, isLoadPath);
			default:
				return resourcesManager.GetAssetTypePath(ReceiveReward.GetImageName((Item.Id)info.Type), Cute.ResourcesManager.AssetLoadPathType.Item, isLoadPath);
			}
		}

		/// <summary>
		/// The answer to a deck code lookup that failed (the code names no deck): the loading
		/// indicator closes and the error is shown.
		/// </summary>
		public static void OnResultCodeErrorDeckCodeInfo(int resultCode)
		{
			UIManager.GetInstance().closeInSceneCenterLoading();
			ErrorDialog.Dialog.Create(resultCode);
		}
	}
}
