/*
 * Shows the purchasable item list. Init fetches item purchase info from the server. CreateItemView
 * then either shows a no-item label, or preloads the textures and builds the scroll view before
 * calling the finish callback. The wrap content recycles up to five plate instances across any
 * number of entries, and a single entry gets one plain plate instead. A buy press opens a
 * confirmation whose OK sends a buy request. On success, currency counts refresh and the list is
 * refetched, then rebuilt or just redrawn. Loaded textures are tracked and released on destroy.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard.Scripts.Network.Data;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard
{
	public class ItemPurchase : MonoBehaviour
	{
		#region 定数
		/// <summary>
		/// The most plates ever instantiated for the wrap content; further entries reuse these
		/// instances as the list scrolls.
		/// </summary>
		private const int PRODUCT_SCROLL_OBJECT_NUM = 5;
		private const int DEPTH_PURCHASE_SUCCESS_DIALOG = 100;
		#endregion

		#region Serialize
		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private UIWrapContent _wrapContent;
		[SerializeField] private UIScrollBarWrapContent _scrollBarWrapContent;
		[SerializeField] private WrapContentsScrollBarSize _wrapContentScrollBarSize;
		[SerializeField] private GameObject _itemPlateOriginal;
		[SerializeField] private PurchaseConfirm _prefabConfirmDialog;
		[SerializeField] private UILabel _labelNoItem;
		#endregion

		#region 外部設定パラメータ

		#endregion

		#region 各種変数
		private List<ItemPurchasePlate> _plateList = new List<ItemPurchasePlate>();
		private List<ItemPurchaseData> _itemDataList;
		/// <summary>
		/// Paths already loaded, so a rebuild skips reloading them and OnDestroy can release them
		/// as a group.
		/// </summary>
		private List<string> _loadedResourceList = new List<string>();
		/// <summary>
		/// Set when a purchase is confirmed, so the success handler can show that item's name.
		/// </summary>
		private ItemPurchaseData _purchaseItemData = null;
		#endregion

		#region メソッド

		public void Init(System.Action onInitFinCallBack)
		{
			_labelNoItem.gameObject.SetActive(false);
			_itemPlateOriginal.gameObject.SetActive(false);

			// The scroll bar must know the wrap content before the view is built.
			_scrollBarWrapContent.m_WrapContents = _wrapContent;

			StartConnectItemPurchaseInfo(
				(Cute.NetworkTask.ResultCode code) => 
				{
					_itemDataList = Data.ItemPurchaseInfo.itemPurchaseList;
					CreateItemView(onInitFinCallBack);
				});
		}
			
		private void CreateItemView(System.Action onFinCallBack = null)
		{
			// An empty list never starts the image or scroll-view coroutines; the finish callback
			// runs right away.
			if(_itemDataList.Count <= 0)
			{
				_labelNoItem.gameObject.SetActive(true);
				_scrollView.gameObject.SetActive(false);
				_scrollBarWrapContent.gameObject.SetActive(false);
				onFinCallBack.Call();
			}
			else
			{
				_labelNoItem.gameObject.SetActive(false);
				_scrollView.gameObject.SetActive(true);
				_scrollBarWrapContent.gameObject.SetActive(true);
				// Textures must finish loading before the plates are built, because plates load
				// their thumbnails while setting data.
				StartCoroutine(LoadImages(
					() => 
					{
						StartCoroutine(CreateScrollView(onFinCallBack));
					}));
			}
		}
		
		private void StartConnectItemPurchaseInfo(Action<Cute.NetworkTask.ResultCode> callbackOnSuccess)
		{
			ItemPurchaseInfoTask task = new ItemPurchaseInfoTask();
			StartCoroutine(Toolbox.NetworkManager.Connect(task, callbackOnSuccess));
		}
		
		private System.Collections.IEnumerator LoadImages(System.Action callBack = null)
		{
			var resMgr = Toolbox.ResourcesManager;
			List<string> assetList = new List<string>();
			for(int i = 0;i < _itemDataList.Count;i++)
			{
				ItemPurchaseData data = _itemDataList[i];
				var path = resMgr.GetAssetTypePath(data.textureName, ResourcesManager.AssetLoadPathType.Item, false);
				// The path is queued only if it is neither already queued nor already loaded, so
				// duplicates across entries load once.
				if(!assetList.Contains(path) && !_loadedResourceList.Contains(path))
				{
					assetList.Add(path);
				}
				// Card pack ticket costs also need the pack icon, which the confirmation dialog
				// shows.
				if(IsCardPackTicket(data.require_item_type, data.require_item_detail_type))
				{
					var icon = resMgr.GetAssetTypePath(string.Format("card_pack_{0}_icon", data.require_item_id),ResourcesManager.AssetLoadPathType.ShopCardPack, false);
					if(!assetList.Contains(icon) && !_loadedResourceList.Contains(icon))
					{
						assetList.Add(icon);
					}
				}
			}
			if(assetList.Count > 0)
			{
				yield return StartCoroutine(resMgr.LoadAssetGroupAsync(assetList, null, true));
				// Paths are recorded only after the group load has been waited on.
				_loadedResourceList.AddRange(assetList);
			}
			callBack.Call();
		}
		
		private void UnloadImages()
		{
			if(_loadedResourceList != null)
			{
				Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
				// Clearing the reference makes a second call a no-op.
				_loadedResourceList = null;
			}
		}
		
		private System.Collections.IEnumerator CreateScrollView(System.Action onFinishCallback = null)
		{
			_wrapContent.gameObject.SetActive(false);

			// Old plates are destroyed before a rebuild, so recreating the view doesn't stack
			// extra instances.
			if (_plateList.Count > 0)
			{
				for (int i = 0; i < _plateList.Count; ++i)
				{
					Destroy(_plateList[i].gameObject);
				}
				_plateList.Clear();
			}		
			// With one entry the wrap content is disabled, and a single plate is parented directly
			// to the scroll view and filled immediately.
			if(_itemDataList.Count == 1)
			{
				_wrapContent.enabled = false;
				var plateObj = NGUITools.AddChild(_scrollView.gameObject, _itemPlateOriginal);
				var plate = plateObj.GetComponent<ItemPurchasePlate>();
				plate._buyBtnCallBack = OnPushBuyButton;
				
				plate.SetData(0);
				_plateList.Add(plate);
			}
			else
			{
				_wrapContent.enabled = true;
				for(int i = 0;i < _itemDataList.Count;i++)
				{
					// Caps instances at PRODUCT_SCROLL_OBJECT_NUM. These plates get their data
					// later through OnInitializeItem rather than SetData here.
					if(i >= PRODUCT_SCROLL_OBJECT_NUM) break;
					
					var plateObj = NGUITools.AddChild(_wrapContent.gameObject, _itemPlateOriginal);
					var plate = plateObj.GetComponent<ItemPurchasePlate>();
					plate._buyBtnCallBack = OnPushBuyButton;

					_plateList.Add(plate);
				}
			}
			
			// Waits one frame after creating the plates before activating them and configuring the
			// wrap content.
			yield return null;
			for (int i = 0; i < _plateList.Count; ++i)
			{
				_plateList[i].gameObject.SetActive(true);
			}
			// Real indices run from 0 down to negative values. For example, 7 entries give
			// minIndex -6, and OnInitializeItem negates each index to get data indices 0 to 6.
			_wrapContent.minIndex = -(_itemDataList.Count - 1);
			_wrapContent.maxIndex = 0;
			_wrapContent.onInitializeItem = this.OnInitializeItem;
			_wrapContent.gameObject.SetActive(true);
			
			ResetScrollView();
			
			onFinishCallback.Call();
		}
		
		void ResetScrollView()
		{
			_wrapContentScrollBarSize.ContentUpdate();
			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();
			_wrapContent.WrapContent();
		}
		
		void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			// The wrap content passes 0 or negative real indices, so negating them gives the data
			// index. Out-of-range slots are hidden.
			var instanceIndex = -realIndex;
			if(instanceIndex >= _itemDataList.Count || instanceIndex < 0)
			{
				go.SetActive(false);
			}
			else
			{
				go.SetActive(true);

				var plate = go.GetComponent<ItemPurchasePlate>();

				plate.SetData(instanceIndex);

			}
		}
		
		void OnDestroy()
		{
			UnloadImages();
		}
		
		void OnPushBuyButton(ItemPurchaseData itemData)
		{
			if(itemData == null) return;
			
			var commonDialog = ShopCommonUtility.CreateBasePopupPurchaseConfirm(
				new EventDelegate(
					new EventDelegate.Callback(()=>
					                           {
						// The purchase request and the stored item are set up only when the user
						// confirms, not when the dialog opens.
						_purchaseItemData = itemData;
						ItemPurchaseBuyTask task = new ItemPurchaseBuyTask();
						task.SetParameter(
							itemData.purchase_id, 
							itemData.rest);
						StartCoroutine(Toolbox.NetworkManager.Connect(
							task
							,OnSuccessItemPurchaseBuy));
					})));
			
			var confirm = Instantiate(_prefabConfirmDialog);

			commonDialog.SetObj(confirm.gameObject);
			commonDialog.SetTitleLabel(Data.SystemText.Get("Shop_0135"));

			var purchaseConfirmText = Data.SystemText.Get("Shop_0101",itemData.purchase_name);

			var currentItem = PlayerStaticData.GetHaveItems(itemData.require_item_type, itemData.require_item_id ,itemData.require_item_detail_type);
			// Only card pack tickets pass an icon texture to the confirmation; other cost items
			// pass null.
			if(IsCardPackTicket(itemData.require_item_type, itemData.require_item_detail_type))
			{
				var itemTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(string.Format("card_pack_{0}_icon", itemData.require_item_id), ResourcesManager.AssetLoadPathType.ShopCardPack, true),true) as Texture;
				
				confirm.SetConfirmDialog(itemData.require_item_num , purchaseConfirmText ,
				                         currentItem, itemData.require_item_type, itemData.require_item_detail_type, itemTexture);
			}
			else
			{
				confirm.SetConfirmDialog(itemData.require_item_num , purchaseConfirmText ,
				                         currentItem , itemData.require_item_type , itemData.require_item_detail_type , null);
			}
		}
		
		bool IsCardPackTicket(Item.Id itemType , Item.TicketType detailType)
		{
			if(itemType == Item.Id.Ticket && detailType == Item.TicketType.CardPackTicket)
			{
				return true;
			}
			return false;
		}
		
		void OnSuccessItemPurchaseBuy(Cute.NetworkTask.ResultCode e)
		{
			MyPageUINew.GetInstance().UpdateCrystalCount();
			MyPageUINew.GetInstance().UpdateRupyCount();
			
			var dialog = ShopCommonUtility.CreatePurchaseSuccess(_purchaseItemData.purchase_name);
			
			dialog.SetPanelDepth(DEPTH_PURCHASE_SUCCESS_DIALOG);

			// A copy of the list is taken before the refetch, so it can be compared once the new
			// info arrives.
			List<ItemPurchaseData> oldItemDataList = new List<ItemPurchaseData>(_itemDataList);
			
			StartConnectItemPurchaseInfo(
				(Cute.NetworkTask.ResultCode code) => 
				{
					bool isRecreate = false;
					// A change in count or in any purchase_id, position by position, rebuilds the
					// whole view. Otherwise each plate redraws its own index from the refreshed
					// data.
					if(oldItemDataList.Count != _itemDataList.Count)
					{
						isRecreate = true;
					}
					else
					{
						for(int i = 0;i < _itemDataList.Count;i++)
						{
							if(oldItemDataList[i].purchase_id != _itemDataList[i].purchase_id)
							{
								isRecreate = true;
								break;
							}
						}
					}
				
					if(isRecreate)
					{
						CreateItemView();
					}
					else
					{
						for(int i = 0;i < _plateList.Count;i++)
						{
							_plateList[i].UpdatePlate();
						}
					}
				});
		}
		#endregion
		
	}
}
