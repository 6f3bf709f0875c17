/*
 * Fills a purchase dialog for a class skin, either a single skin product or a series bundle, and
 * wires its crystal and rupy buy buttons. Both public Init overloads set the image position and
 * texture, then share _Init, which picks the buttons to show by price: free, both currencies, or
 * one currency. The series overload also clones reward rows and unpurchased product rows from
 * inactive templates, and places the product grid below the reward grid. Each buy button plays a
 * sound, runs the caller's callback, then closes the dialog that _Init stored. Start fills the
 * fixed caption labels.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

namespace Wizard {
	/// <summary>
	/// クラススキン選択肢のプレハブ宣言
	/// </summary>
	public class ClassSkinSelectBuyMeansDialog: MonoBehaviour {
		/// <summary>
		/// Placed at MULTI_IMAGE_POS for a series and SINGLE_IMAGE_POS for a single product.
		/// </summary>
		[SerializeField]
		private UITexture _uiSkinTexture;
		[SerializeField]
		private GameObject _multiDetailObj;
		[SerializeField]
		private UIGrid _gridProductList;
		[SerializeField]
		private GameObject _productTemplate;
		[SerializeField]
		private UILabel _labelDescription;
		[SerializeField]
		private UIButton m_buttonRupy;
		[SerializeField]
		private UIButton m_buttonCrystal;
		[SerializeField]
		private GameObject _objectUnderLine;
		[SerializeField]
		private UILabel m_labelRupyHaveNum;
		[SerializeField]
		private UILabel m_labelCrystalHaveNum;
		[SerializeField]
		private UILabel m_labelRupyCostNum;
		[SerializeField]
		private UILabel m_labelCrystalCostNum;
		[SerializeField]
		private UILabel m_labelRupyHaveName;
		[SerializeField]
		private UILabel m_labelCrystalHaveName;
		[SerializeField]
		private UILabel m_labelRupyCostName;
		[SerializeField]
		private UILabel m_labelCrystalCostName;
		[SerializeField]
		private UILabel m_labelRupyBtnBuy;
		[SerializeField]
		private UILabel m_labelCrystalBtnBuy;
		/// <summary>
		/// Template for reward rows; its NguiObjs labels hold the type at index 0 and the name at
		/// index 1.
		/// </summary>
		[SerializeField]
		private GameObject _SupplyTemplate;
		[SerializeField]
		private UIGrid _gridSupplyParent;

		/// <summary>
		/// 供給物種別表示ラベルのインデックス
		/// </summary>
		private const int SUPPLY_TYPE_LABEL_INDEX = 0;
		/// <summary>
		/// 供給物名称表示ラベルのインデックス
		/// </summary>
		private const int SUPPLY_NAME_LABEL_INDEX = 1;


		/// <summary>
		/// 購入ボタンが一つの時の座標
		/// </summary>
		private static readonly Vector3 BUY_OBJECTS_CENTER_POS = new Vector3(0, -230);
		/// <summary>
		/// 二つ表示される時の左座標
		/// </summary>
		private static readonly Vector3 BUY_OBJECTS_LEFT_POS   = new Vector3(-140, -230);
		/// <summary>
		/// 二つ表示される時の右座標
		/// </summary>
		private static readonly Vector3 BUY_OBJECTS_RIGHT_POS = new Vector3(140, -230);
		/// <summary>
		/// 一つしか表示しない時の画像表示座標
		/// </summary>
		private static readonly Vector3 SINGLE_IMAGE_POS = new Vector3(0, 18);

		/// <summary>
		/// 二つ以上表示する時の画像表示座標
		/// </summary>
		private static readonly Vector3 MULTI_IMAGE_POS = new Vector3(-200, 22);

		/// <summary>
		/// 親のダイアログ
		/// </summary>
		private DialogBase m_dialog;

		/// <summary>
		/// 初期化
		/// </summary>
		void Start() {
			// Only static captions are set here, so it does not matter whether Unity calls Start
			// before or after Init.
			var systemText = Wizard.Data.SystemText;
			m_labelCrystalHaveName.text = systemText.Get("Shop_0064");
			m_labelRupyHaveName.text = systemText.Get("Shop_0065");
			m_labelCrystalCostName.text = systemText.Get("Shop_0061");
			m_labelRupyCostName.text = systemText.Get("Shop_0062");
			m_labelCrystalBtnBuy.text = systemText.Get("Shop_0098");
			m_labelRupyBtnBuy.text = systemText.Get("Shop_0097");
		} // end Start

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="sInfo"></param>
		/// <param name="dialog"></param>
		/// <param name="onPushBuyCrystalBtnCallBack"></param>
		/// <param name="onPushBuyRupyBtnCallBack"></param>
		public void Init(SkinSeriesPurchaseInfo sInfo, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack) {
			// Series layout: the detail panel is shown and the image moves left to (-200, 22).
			this._multiDetailObj.SetActive(true);
			this._uiSkinTexture.transform.localPosition = MULTI_IMAGE_POS;
			// Series use the ShopClassSkin asset path type, while single products use
			// ClassCharaSkinThumbnail.
			this._uiSkinTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopClassSkin));

			this._Init(sInfo.saleInfo, dialog, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack);
			// The template is active only while cloning, so the clones are created active; it is
			// hidden again afterwards so the template itself never shows in the grid.
			this._SupplyTemplate.gameObject.SetActive(true);

			// Both strings are reused as out parameters for every reward row.
			string type = null;
			string name = null;
			for(int i =0; i < sInfo.rewardInfoList.Count; i++) {
				UILabel[] labels = NGUITools.AddChild(this._gridSupplyParent.gameObject, this._SupplyTemplate).GetComponent<NguiObjs>().labels;

				ShopCommonUtility.GetRewardNames(sInfo.rewardInfoList[i], out type, out name);
				labels[SUPPLY_TYPE_LABEL_INDEX].text = type;
				labels[SUPPLY_NAME_LABEL_INDEX].text = name;
			}
			this._SupplyTemplate.gameObject.SetActive(false);
			// Reposition lays the new rows out by the grid's cell size.
			this._gridSupplyParent.Reposition();

			// Example: grid y 100, two rewards, cellHeight 40 gives 100 - (2*40 + 30) = -10. With
			// no rewards the product list sits at the reward grid's y.
			float posy = this._gridSupplyParent.transform.localPosition.y;
			if(sInfo.rewardInfoList.Count > 0) {
				posy -= sInfo.rewardInfoList.Count * this._gridSupplyParent.cellHeight + 30;
			}
			// Vector3.up * posy also sets x and z to 0.
			this._gridProductList.transform.localPosition = Vector3.up * posy;
			this._productTemplate.gameObject.SetActive(true);
			for (int i = 0; i < sInfo.productList.Count; i++) {
				// Only skins not yet bought get a row, so a fully bought series shows an empty
				// product list.
				if (sInfo.productList[i].is_purchased) {
					continue;
				}
				GameObject productObj = NGUITools.AddChild(this._gridProductList.gameObject, this._productTemplate);
				NguiObjs obj = productObj.GetComponent<NguiObjs>();
				// The master data found by leader skin id gives the class colour for the name
				// label and the clan icon for sprite 0.
				ClassCharacterMasterData charaMasterData = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId(sInfo.productList[i].leader_skin_id);
				obj.labels[0].text = sInfo.productList[i].saleInfo.name;
				ClassCharaPrm.SetClassLabelSetting(obj.labels[0], charaMasterData.class_color);
				obj.sprites[0].spriteName = ClassCharaPrm.GetIconSpriteName(charaMasterData.clan);
			}
			this._productTemplate.gameObject.SetActive(false);
			this._gridProductList.Reposition();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="pInfo"></param>
		/// <param name="dialog"></param>
		/// <param name="onPushBuyCrystalBtnCallBack"></param>
		/// <param name="onPushBuyRupyBtnCallBack"></param>
		public void Init(SkinProductInfo pInfo, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack) {
			// Single layout: the detail panel is hidden and the image is centred at (0, 18).
			this._multiDetailObj.SetActive(false);
			this._uiSkinTexture.transform.localPosition = SINGLE_IMAGE_POS;
			this._uiSkinTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(pInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail));

			this._Init(pInfo.saleInfo, dialog, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="info"></param>
		/// <param name="dialog"></param>
		/// <param name="onPushBuyCrystalBtnCallBack"></param>
		/// <param name="onPushBuyRupyBtnCallBack"></param>
		private void _Init(ShopCommonSaleInfo info, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack) {
			SystemText systemText = Wizard.Data.SystemText;
			this.m_dialog = dialog;
			// Newlines are removed from the product name before it is put into the description
			// text.
			this._labelDescription.text = systemText.Get("Shop_0047", new string[] {info.name.Replace("\n", string.Empty)});

			// A free item shows neither buy button nor the underline, and adds an extra line to
			// the description.
			if(info.isFree) {
				this.m_buttonCrystal.gameObject.SetActive(false);
				this.m_buttonRupy.gameObject.SetActive(false);
				this._labelDescription.text += "\n" + systemText.Get("Shop_0103");
				this._objectUnderLine.SetActive(false);
			}
			else if(info.costCrystal.HasValue && info.costRupy.HasValue) {
				this.m_buttonCrystal.gameObject.SetActive(true);
				this.m_buttonCrystal.gameObject.transform.localPosition = BUY_OBJECTS_RIGHT_POS;
				this._SetCrystalBuyObjects(info.costCrystal.Value, () => { onPushBuyCrystalBtnCallBack(); });

				this.m_buttonRupy.gameObject.SetActive(true);
				this.m_buttonRupy.gameObject.transform.localPosition = BUY_OBJECTS_LEFT_POS;
				this._SetRupyBuyObjects(info.costRupy.Value, () => { onPushBuyRupyBtnCallBack(); });
				this._labelDescription.text += "\n" + systemText.Get("Shop_0107");
			}
			else {
				// With a single price, crystal is used when present; otherwise the rupy branch
				// reads costRupy.Value, which throws InvalidOperationException when it has no
				// value.
				if(info.costCrystal.HasValue) {
					//通常通り表示
					this.m_buttonCrystal.gameObject.SetActive(true);
					this.m_buttonCrystal.gameObject.transform.localPosition = BUY_OBJECTS_CENTER_POS;
					this._SetCrystalBuyObjects(info.costCrystal.Value, () => { onPushBuyCrystalBtnCallBack(); });
					this.m_buttonRupy.gameObject.SetActive(false);
				}
				else {
					this.m_buttonRupy.gameObject.SetActive(true);
					this.m_buttonRupy.gameObject.transform.localPosition = BUY_OBJECTS_CENTER_POS;
					//ルピー表示
					this._SetRupyBuyObjects(info.costRupy.Value, () => { onPushBuyRupyBtnCallBack(); });
					this.m_buttonCrystal.gameObject.SetActive(false);
				}
			}
		} // end _Init

		/// <summary>
		/// クリスタル購入ボタンの設定
		/// </summary>
		/// <param name="costCrystal"></param>
		/// <param name="onPushButtonCrystal"></param>
		void _SetCrystalBuyObjects(int costCrystal, Action onPushButtonCrystal) {
			// Unlike the rupy setter, this leaves isEnabled unchanged, whatever the crystal
			// balance is.
			this.m_labelCrystalHaveNum.text = PlayerStaticData.UserCrystalCount.ToString();
			this.m_labelCrystalCostNum.text = costCrystal.ToString();
			ShopCommonUtility.SetButtonLabelStyle(this.m_buttonCrystal, this.m_labelCrystalBtnBuy);
			// Cleared before Add so that repeated Init calls on the same dialog do not stack
			// handlers.
			this.m_buttonCrystal.onClick.Clear();
			this.m_buttonCrystal.onClick.Add(new EventDelegate(() => {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				onPushButtonCrystal();
				// The callback runs before the dialog closes; both use the m_dialog stored in
				// _Init.
				this.m_dialog.CloseWithoutSelect();
			})); // end onclick.Add
		} // end _SetCrystalBuyObjects

		/// <summary>
		/// ルピー購入ボタンの設定
		/// </summary>
		/// <param name="costRupy"></param>
		/// <param name="onPushButtonRupy"></param>
		void _SetRupyBuyObjects(int costRupy, Action onPushButtonRupy) {
			this.m_labelRupyHaveNum.text = PlayerStaticData.UserRupyCount.ToString();
			this.m_labelRupyCostNum.text = costRupy.ToString();
			// Enabled only if the balance covers the cost: with 800 rupies a cost of 1000 disables
			// it, and 1000 enables it.
			if(PlayerStaticData.UserRupyCount >= costRupy) {
				this.m_buttonRupy.isEnabled = true;
			}
			else {
				this.m_buttonRupy.isEnabled = false;
			}

			ShopCommonUtility.SetButtonLabelStyle(this.m_buttonRupy, this.m_labelRupyBtnBuy);
			this.m_buttonRupy.onClick.Clear();
			// Same order as the crystal handler: sound, then the callback, then close.
			this.m_buttonRupy.onClick.Add(new EventDelegate(() => {
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				onPushButtonRupy();
				this.m_dialog.CloseWithoutSelect();
			})); // end onclick.Add
		} // end _SetRupyBuyObjects
	} // end ClassSkinSelectBuyMeansDialog
} // namespace Wizard
