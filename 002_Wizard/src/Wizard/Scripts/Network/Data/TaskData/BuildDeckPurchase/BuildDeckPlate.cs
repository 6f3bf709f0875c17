/*
 * Shop plate for one prebuilt deck product. SetData shows the trimmed name in the class colour,
 * the class icon and the thumbnail, connects the buy button and the deck-image tap, and then
 * switches the labels between the buyable and purchased states. SetData clears SeriesInfo to null
 * and sets only ProductInfo.
 */
using Cute;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// 構築済みデッキ商品用プレート
	/// </summary>
	public class BuildDeckPlate : MonoBehaviour
	{
		/// <summary>
		/// Product names are trimmed to this length by ShopCommonUtility before display.
		/// </summary>
		private const int MAX_LENGTH_VIEW_SINGLE_PRODUCT_NAME = 15;
		private readonly Vector3 POS_VIEW_SINGLE_PRODUCT_NAME = new Vector3(13f, -52f, 0f);

		[SerializeField] private UIEventListener _eventListenerDeckImage;
		[SerializeField] private UILabel _labelCostCrystal;
		[SerializeField] private UILabel _labelCostCrystalPurchased;
		[SerializeField] private UIButton m_BtnBuy;
		[SerializeField] private UILabel m_LabelBuy;
		[SerializeField] private UILabel m_LabelPurchased;
		[SerializeField] private UILabel _LabelPurchaseNum;
		[SerializeField] private UILabel _LabelProductName;
		[SerializeField] private UITexture _uiDeckTexture;
		[SerializeField] private UISprite _spriteClassColorIcon;

		public BuildDeckProductInfo ProductInfo { get; private set; }
		public BuildDeckPurchaseInfo SeriesInfo { get; private set; }
		public Texture ImageTexture { get; private set; }

		private void Start()
		{
			// The purchased label's text is set once, on Start.
			m_LabelPurchased.text = Wizard.Data.SystemText.Get("Shop_0100");
		}

		public void SetData(BuildDeckProductInfo productInfo, EventDelegate onPushBuyBtnCallback, System.Action onTapDeckImage)
		{
			SeriesInfo = null;
			ProductInfo = productInfo;

			ClassCharacterMasterData data = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(productInfo.leader_id);

			_LabelProductName.transform.localPosition = POS_VIEW_SINGLE_PRODUCT_NAME;
			_LabelProductName.text = ShopCommonUtility.TrimProductName(productInfo.saleInfo.name, MAX_LENGTH_VIEW_SINGLE_PRODUCT_NAME);
			ClassCharaPrm.SetClassLabelSetting(_LabelProductName, data.class_color);
			_uiDeckTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
				productInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));

			_spriteClassColorIcon.gameObject.SetActive(true);
			_spriteClassColorIcon.spriteName = ClassCharaPrm.GetIconSpriteName(data.clan);

			// The handlers are cleared before the new ones are added, so reusing a plate for
			// another product does not keep callbacks from the previous product.
			m_BtnBuy.onClick.Clear();
			m_BtnBuy.onClick.Add(onPushBuyBtnCallback);
			_eventListenerDeckImage.onClick = null;
			// The tapped GameObject is ignored; the tap only runs the supplied action.
			_eventListenerDeckImage.onClick = g => onTapDeckImage.Call();

			_SetBuyButton(productInfo);
		}

		private void _SetBuyButton(BuildDeckProductInfo productInfo)
		{
			int cost = productInfo.saleInfo.costCrystal.Value;
			// An unpurchased product shows the buy button, the remaining-purchase label and the
			// cost label. A purchased product hides the button and shows the purchased label and
			// the second cost label instead.
			if (!productInfo.is_purchased)
			{
				m_BtnBuy.gameObject.SetActive(true);
				m_BtnBuy.isEnabled = true;
				m_LabelPurchased.gameObject.SetActive(false);

				_LabelPurchaseNum.gameObject.SetActive(true);
				_labelCostCrystal.gameObject.SetActive(true);
				_labelCostCrystalPurchased.gameObject.SetActive(false);

				_labelCostCrystal.text = Wizard.Data.SystemText.Get("Shop_0112", new[] { cost.ToString() });

				// For free products, the remaining-purchase label stays active but its text is not
				// set here.
				if (productInfo.saleInfo.isFree)
				{
					m_LabelBuy.text = Wizard.Data.SystemText.Get("Shop_0099");
				}
				else
				{
					m_LabelBuy.text = Wizard.Data.SystemText.Get("Shop_0095");
					// A first-price product that has never been bought gets its own message.
					// Otherwise the remaining count is shown: for example, max 3 and current 1
					// give 2.
					if (productInfo.is_first_price && productInfo.purchase_num_current <= 0)
					{
						_LabelPurchaseNum.text = Wizard.Data.SystemText.Get("Shop_0122");
					}
					else
					{
						int canBuyNum = productInfo.purchase_num_max - productInfo.purchase_num_current;
						_LabelPurchaseNum.text = Wizard.Data.SystemText.Get("Shop_0123", new[] { canBuyNum.ToString() });
					}
				}
			}
			else
			{
				m_BtnBuy.gameObject.SetActive(false);
				m_LabelPurchased.gameObject.SetActive(true);

				_LabelPurchaseNum.gameObject.SetActive(false);
				_labelCostCrystal.gameObject.SetActive(false);
				_labelCostCrystalPurchased.gameObject.SetActive(true);
				// The purchased state uses the same cost text format, shown in the alternate
				// label.
				_labelCostCrystalPurchased.text = Wizard.Data.SystemText.Get("Shop_0112", new[] { cost.ToString() });
			}
		}
	}
}
