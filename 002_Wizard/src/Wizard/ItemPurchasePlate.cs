/*
 * Renders one purchasable item. SetData stores an index into the shared item purchase list and
 * draws that entry. UpdatePlate redraws the same index, so refreshed server data appears without
 * the owner passing the entry again. The buy button is enabled only while stock remains and the
 * player holds enough of the cost item; otherwise it is greyed out and disabled. Pressing it plays
 * the decide sound and hands the currently shown entry to the callback set by the owning list.
 */
using System;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard
{
	/// <summary>
	/// アイテム購入画面プレート
	/// </summary>
	public class ItemPurchasePlate : MonoBehaviour
	{
		#region Serialize
		[SerializeField] private UITexture _textureThumbnail;
		[SerializeField] private UILabel _labelItemName;
		[SerializeField] private UILabel _labelCostName;
		[SerializeField] private UILabel _labelStockNum;
		[SerializeField] private UIButton _btnBuyItem;		
		#endregion
		
		#region 外部設定パラメータ
		ItemPurchaseData _itemData = null;
		public Action<ItemPurchaseData> _buyBtnCallBack;
		#endregion
		
		#region 各種変数
		
		/// <summary> 購入商品リストのIndex </summary>
		private int _dataIndex = 0;
		#endregion
		
		#region メソッド
		
		public void SetData(int dataIndex)
		{
			_dataIndex = dataIndex;
			// Reads the shared Data list directly, so dataIndex must be a valid index into it at
			// the time of the call.
			UpdateDisplay(Data.ItemPurchaseInfo.itemPurchaseList[dataIndex]);
		}
		
		public void UpdatePlate()
		{
			UpdateDisplay(Data.ItemPurchaseInfo.itemPurchaseList[_dataIndex]);
		}
		
		private void UpdateDisplay(ItemPurchaseData data)
		{
			_itemData = data;
			
			//テクスチャ
			_textureThumbnail.mainTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(data.textureName, ResourcesManager.AssetLoadPathType.Item, true),true) as Texture;
			
			_labelItemName.text = data.purchase_name;
			
			string detail = string.Empty;
			string num = string.Empty;
			// Converts the cost item type, id and amount into a display name and number for the
			// cost label.
			ShopCommonUtility.GetRewardNames((int)data.require_item_type ,data.require_item_id, data.require_item_num, out detail , out num);
			_labelCostName.text = Data.SystemText.Get("Shop_0129" ,detail ,num);
			
			// Monthly-reset items and other items use different stock text keys, and both are
			// given the remaining count.
			if(data.isMonthryReset)
			{
				_labelStockNum.text = Data.SystemText.Get("Shop_0130", data.rest.ToString());
			}
			else
			{
				_labelStockNum.text = Data.SystemText.Get("Shop_0131", data.rest.ToString());
			}
			
			var currentItem = PlayerStaticData.GetHaveItems(_itemData.require_item_type, _itemData.require_item_id 
			                                                ,_itemData.require_item_detail_type);
			
			// For example, with rest 2, holding 300 against a cost of 500 disables the button.
			// With rest 0, the button is disabled whatever the holdings.
			if(_itemData.rest > 0 && currentItem >= _itemData.require_item_num)
			{
				UIManager.SetObjectToGrey(_btnBuyItem.gameObject , false);
				_btnBuyItem.isEnabled = true;
			}
			else
			{
				UIManager.SetObjectToGrey(_btnBuyItem.gameObject , true);
				_btnBuyItem.isEnabled = false;
			}
			
		}

		public void OnPushBuyButton()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			_buyBtnCallBack.Call(_itemData);
		}

		#endregion
	}
}
