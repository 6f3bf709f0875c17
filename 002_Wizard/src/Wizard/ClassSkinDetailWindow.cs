/*
 * Fills a shop detail panel for class skins in one of two layouts: a single skin product or a
 * multi-product series. Both public entry points hide the other layout's widgets and load a
 * product image. They then build reward rows by cloning templates into NGUI grids. The shared
 * _nextPosY cursor starts at a grid's local Y and is lowered after each block, so later blocks and
 * the description label are placed below the earlier ones. The scroll view is reset last, once all
 * content exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

namespace Wizard
{
	public class ClassSkinDetailWindow : MonoBehaviour
	{
		/// <summary>
		/// Positions in NguiObjs.labels of each cloned reward row: slot 0 gets the reward type text
		/// and slot 1 the reward name.
		/// </summary>
		private const int SUPPLY_TYPE_LABEL_INDEX = 0;
		private const int SUPPLY_NAME_LABEL_INDEX = 1;


		[SerializeField] private UILabel _labelSingleProductName = null;
		[SerializeField] private UILabel _labelMultiProductName = null;

		[SerializeField] private UISprite _spriteClassColorIcon = null;

		[SerializeField] private UITexture _texSingleProductImg = null;
		[SerializeField] private UITexture _texMultiProductImg = null;
		
		[SerializeField] private GameObject _singleDetailObjs = null;
		[SerializeField] private GameObject _multiDetailObjs = null;

		[SerializeField] private UILabel _labelCV = null;
		[SerializeField] private UIButton _buttonVoice = null;

		[SerializeField] private UIScrollView _scrollView = null;

		/// <summary>
		/// マルチ用の購入情報ひとつ分のテンプレート
		/// </summary>
		[SerializeField] private GameObject _productTemplate = null;

		/// <summary>
		/// リワード情報ひとつ分のテンプレート
		/// </summary>
		[SerializeField] private GameObject _SupplyTemplate = null;

		/// <summary>
		/// シングル用の購入情報のリスト
		/// </summary>
		[SerializeField] private UIGrid _gridSingleSupplyList = null;

		/// <summary>
		/// 配布物情報のリスト
		/// </summary>
		[SerializeField] private UIGrid _gridRewardSupplyList = null;

		[SerializeField] private UILabel _labelDescription = null;
		[SerializeField] private UIGrid _gridDescriptionLines = null;
		[SerializeField] private GameObject _lineTemplate = null;


		// 次の購入情報のリストを設置するY座標
		private float _nextPosY = 0.0f;


		/// <summary>
		/// マルチ購入時の詳細表示設定
		/// </summary>
		public void SetMultiData(SkinSeriesPurchaseInfo seriesInfo)
		{
			// Each public setter turns on its own widgets and turns off the other layout's, so one
			// window can show either layout.
			this._texSingleProductImg.gameObject.SetActive(false);
			this._texMultiProductImg.gameObject.SetActive(true);

			_singleDetailObjs.SetActive(false);
			_multiDetailObjs.SetActive(true);

			_labelSingleProductName.gameObject.SetActive(false);
			_labelMultiProductName.gameObject.SetActive(true);
			_labelMultiProductName.text = seriesInfo.saleInfo.name;

			// The series image uses the ShopClassSkin path type, while the single view loads a
			// ClassCharaSkinThumbnail.
			this._texMultiProductImg.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(seriesInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopClassSkin, true), true, false);

			// スクロール位置調整
			_nextPosY = _gridRewardSupplyList.transform.localPosition.y;

			// The template stays hidden; _AddSupplyList activates each clone one by one.
			this._SupplyTemplate.gameObject.SetActive(false);

			// 配布物一覧を作る
			if (0 < seriesInfo.rewardInfoList.Count)
			{
				this._AddSupplyList(_gridRewardSupplyList, seriesInfo.rewardInfoList);
				// Lowers the cursor past the series rewards, e.g. 3 rewards with a cellHeight of
				// 40 move it down by 3*40+30 = 150.
				this._nextPosY -= seriesInfo.rewardInfoList.Count * this._gridRewardSupplyList.cellHeight + 30f;
			}
			// Product blocks start from the cursor left by the reward block, so they appear under
			// it.
			this._SetMultiSupplyList(seriesInfo);
			_scrollView.ResetPosition();
		}

		/// <summary>
		/// マルチ購入リストを作る
		/// </summary>
		private void _SetMultiSupplyList
			(SkinSeriesPurchaseInfo info)
		{
			// Counts as completed only when the series is complete and its reward status is
			// anything but not_got.
			bool isCompleted = info.is_completed && info._rewardStatus != SkinSeriesPurchaseInfo.RewardStatus.not_got;
			for (int i = 0; i < info.productList.Count; i++)
			{
				// Already purchased products are skipped until the series is completed; after
				// that, every product is listed.
				if (info.productList[i].is_purchased && !isCompleted)
				{
					continue;
				}
				var productObj = NGUITools.AddChild(this._multiDetailObjs.gameObject, this._productTemplate);
				// Each product header is placed at the current cursor, which earlier products have
				// already lowered.
				productObj.transform.localPosition = Vector3.up * this._nextPosY;
				NguiObjs objs = productObj.GetComponent<NguiObjs>();
				ClassCharacterMasterData charaPrmData = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId(info.productList[i].leader_skin_id);

				objs.labels[0].text = info.productList[i].saleInfo.name;
				ClassCharaPrm.SetClassLabelSetting(objs.labels[0], charaPrmData.class_color);
				objs.sprites[0].spriteName = ClassCharaPrm.GetIconSpriteName(charaPrmData.clan);

				// The product's reward rows go into the UIGrid at objs[0] of the clone, and
				// _SetSkinSupplyList lowers the cursor by their height.
				this._SetSkinSupplyList(info.productList[i], objs.objs[0].GetComponent<UIGrid>());

				// Extra 30-unit gap after each product, on top of the gap added in
				// _SetSkinSupplyList.
				this._nextPosY -= 30f;

			}
			this._productTemplate.SetActive(false);
		}


		/// <summary>
		/// シングル購入時の詳細表示設定
		/// </summary>
		public void SetSingleData(SkinProductInfo productInfo)
		{
			this._texSingleProductImg.gameObject.SetActive(true);
			this._texMultiProductImg.gameObject.SetActive(false);

			_singleDetailObjs.SetActive(true);
			_multiDetailObjs.SetActive(false);

			_labelSingleProductName.gameObject.SetActive(true);
			_labelMultiProductName.gameObject.SetActive(false);

			ClassCharacterMasterData charaPrmData = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId(productInfo.leader_skin_id);
			_labelSingleProductName.text = productInfo.saleInfo.name;
			// Name colour and class icon both come from the character data found by the leader
			// skin id.
			ClassCharaPrm.SetClassLabelSetting(_labelSingleProductName, charaPrmData.class_color);

			_spriteClassColorIcon.spriteName = ClassCharaPrm.GetIconSpriteName(charaPrmData.clan);

			this._texSingleProductImg.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(productInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, true), true, false);


			this._labelCV.text = productInfo.cv_name;

			// Old handlers are cleared first, so calling this again leaves only one voice handler
			// for the new product.
			this._buttonVoice.onClick.Clear();
			this._buttonVoice.onClick.Add(new EventDelegate(() => {

				// A voice plays only if the emotion dictionary holds the skin id as a string key;
				// otherwise a warning is logged.
				if (Data.Master._emotionDic.ContainsKey(productInfo.leader_skin_id.ToString()))
				{
					List<string> caedSoundFileList = Cute.Toolbox.ResourcesManager.CardListAssetPathList;
					GameMgr.GetIns().GetSoundMgrIns().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, productInfo.leader_skin_id, caedSoundFileList);
				}
				else
				{
					Dprint.LogWarning("ダウンロードしていないスキンのCVは試聴できません。");
				}

			}));


			// 購入対象リストを作る
			this._SupplyTemplate.gameObject.SetActive(false);

			// スクロール位置調整
			this._nextPosY = _gridSingleSupplyList.transform.localPosition.y;

			// Afterwards the cursor sits below the single product's reward rows, where the
			// description goes.
			this._SetSkinSupplyList(productInfo, _gridSingleSupplyList);

			// 説明文
			_labelDescription.transform.localPosition = Vector3.up * this._nextPosY;

			string convertText = string.Empty;
			convertText = Global.GetConvertWrapText(_labelDescription, productInfo.description);

			// Adds one line graphic per newline in the wrapped text, e.g. three wrapped lines have
			// two newlines and get two line objects.
			for (int i = 0; i < convertText.Length; i++)
			{
				if (convertText[i] == '\n')
				{
					NGUITools.AddChild(this._gridDescriptionLines.gameObject, this._lineTemplate);
				}
			}
			//説明文
			_labelDescription.text = convertText;

			// Repositions the grid so the added line graphics are laid out in order.
			_gridDescriptionLines.Reposition();

			_scrollView.ResetPosition();
		}

		/// <summary>
		/// スキン用リソース商品情報作成
		/// </summary>
		/// <param name="_parentGrid">追加先</param>
		private void _SetSkinSupplyList(SkinProductInfo info, UIGrid _parentGrid)
		{
			this._AddSupplyList(_parentGrid, info.rewardInfoList);
			// The 30-unit gap is subtracted even when the reward list is empty.
			_nextPosY -= info.rewardInfoList.Count * _parentGrid.cellHeight + 30f;
		}

		/// <summary>
		/// 配布物リスト作成
		/// </summary>
		/// <param name="_parentGrid">追加先</param>
		/// <param name="rewardList">リワードの情報</param>
		private void _AddSupplyList(UIGrid _parentGrid, List<ShopCommonRewardInfo> rewardList)
		{
			string supplyType = null;
			string supplyName = null;

			// supplyType and supplyName are reused; each GetRewardNames call overwrites them
			// through its out parameters.
			for (int i = 0; i < rewardList.Count; i++)
			{
				var supplyObj = NGUITools.AddChild(_parentGrid.gameObject, this._SupplyTemplate);
				supplyObj.SetActive(true);
				var labels = supplyObj.GetComponent<NguiObjs>().labels;
				ShopCommonUtility.GetRewardNames(rewardList[i], out supplyType, out supplyName);
				labels[SUPPLY_TYPE_LABEL_INDEX].text = supplyType;
				labels[SUPPLY_NAME_LABEL_INDEX].text = supplyName;
			}
			// The grid is repositioned once, after all rows are added, to stack them by
			// cellHeight.
			_parentGrid.Reposition();
		}
	}
}
