/*
 * Fills the pre-purchase detail window for a prebuilt deck product: name, class icon, thumbnail,
 * deck code, bundled supply items and a wrapped text list of cards with counts. SetSingleData must
 * run before the button handlers, because they read _productInfo and _uiCardList. The full card
 * list is fetched lazily. On the first show-list tap, the deck is requested by its code, card
 * assets are loaded and the list is filled; later taps reuse the filled list. OnCloseWindow clears
 * the list and releases the card assets loaded for it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cute;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// 構築済みデッキ商品、購入前詳細画面
	/// </summary>
	public class BuildDeckDetailWindow : MonoBehaviour
	{
		private const int SUPPLY_TYPE_LABEL_INDEX = 0;
		private const int SUPPLY_NAME_LABEL_INDEX = 1;
		private const int DEPTH_COPY_CONFIRM_DIALOG = 20;

		[SerializeField] private UILabel _labelProductName;
		[SerializeField] private UISprite _spriteClassColorIcon;
		[SerializeField] private UITexture _texProductImg;
		[SerializeField] private UILabel _labelDeckCode;
		[SerializeField] private GameObject _detailObjs;

		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private GameObject _SupplyTemplate;
		[SerializeField] private UIGrid _gridSupplyList;
		[SerializeField] private GameObject _labelSetHead;
		[SerializeField] private GameObject _topLineCardList;

		[SerializeField]
		private GameObject _parentDetailList;

		[SerializeField] private UILabel _labelDescription;
		[SerializeField] private UIGrid _gridDescriptionLines;
		[SerializeField] private GameObject _lineTemplate;

		/// <summary>
		/// Running y position. It starts at the supply grid's top and is lowered past the supply
		/// rows so the detail list can be placed below them.
		/// </summary>
		private float _nextPosY;

		private BuildDeckProductInfo _productInfo;
		private UICardList _uiCardList;
		/// <summary>
		/// Asset names loaded for the card list; they are kept so OnCloseWindow can release them.
		/// </summary>
		private readonly List<string> _loadedCardList = new List<string>();

		public void SetSingleData(UICardList uiCardList, BuildDeckProductInfo productInfo)
		{
			_productInfo = productInfo;
			_uiCardList = uiCardList;

			_texProductImg.gameObject.SetActive(true);
			_detailObjs.SetActive(true);
			_labelProductName.gameObject.SetActive(true);

			ClassCharacterMasterData data = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(productInfo.leader_id);
			_labelProductName.text = productInfo.saleInfo.name;
			ClassCharaPrm.SetClassLabelSetting(_labelProductName, data.class_color);

			_spriteClassColorIcon.spriteName = ClassCharaPrm.GetIconSpriteName(data.clan);

			_uiCardList.SetClan(data.clan);
			_uiCardList.SetDeckName(productInfo.saleInfo.name);
			_uiCardList.SetMaxCardNum(40);
			_texProductImg.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(
				productInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));

			_labelDeckCode.text = Wizard.Data.SystemText.Get("Shop_0117", new[] { productInfo.deck_code });

			_SupplyTemplate.gameObject.SetActive(false);

			_nextPosY = _gridSupplyList.transform.localPosition.y;

			_SetSupplyList(productInfo, _gridSupplyList);

			// Places the detail list at the y left by _SetSupplyList.
			_parentDetailList.transform.localPosition = Vector3.up * _nextPosY;

			var sb = new StringBuilder();

			for (int i = 0; i < productInfo.cardList.Count; i++)
			{
				string cardName = CardMaster.GetInstance().GetCardParameterFromId(productInfo.cardList[i]._cardId).CardName;
				sb.Append(Wizard.Data.SystemText.Get("Shop_0121", new[] { cardName, productInfo.cardList[i]._number.ToString() }));
				// A newline goes between entries but not after the last one, so the text has no
				// trailing empty line.
				if (i != productInfo.cardList.Count - 1)
				{
					sb.Append("\n");
				}
			}

			// 次に 改行コードがあったら、表示しているスペースに収まるように複数行に分けていく
			string sentence = string.Empty;
			// The text is re-wrapped to fit the label, which adds more line breaks wherever a line
			// is too wide.
			sentence = Global.GetConvertWrapText(_labelDescription, sb.ToString());

			// sentence の中に \n がなくなるまで、指定行数 grid にクローンを追加していく
			for (int i = 0; i < sentence.Length; i++)
			{
				// 改行タグがあれば新しく行を追加する
				if (sentence[i] == '\n')
				{
					// One line-template clone is added per line break, so n lines produce n-1
					// clones; for example, 3 wrapped lines give 2 clones.
					NGUITools.AddChild(_gridDescriptionLines.gameObject, _lineTemplate);
				}
			}

			_labelDescription.text = sentence;
			// The grid lays out the new clones, and the scroll view then goes back to its start
			// now that the content size has changed.
			_gridDescriptionLines.Reposition();
			_scrollView.ResetPosition();
		}

		public void OnCloseWindow()
		{
			_uiCardList.RemoveData();
			ResourcesManager.RemoveAssetGroup(_loadedCardList);
		}

		public void OnBtnCopyDeckCode()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The deck code is copied to the clipboard before the confirmation dialog appears, and
			// the dialog is placed at the fixed depth defined above.
			Cute.NativePluginWrapper.SetStringToClipboard(_productInfo.deck_code);
			DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(Wizard.Data.SystemText.Get("Shop_0118", new[] { _productInfo.deck_code }));
			dialog.SetPanelDepth(DEPTH_COPY_CONFIRM_DIALOG);
		}

		public void OnBtnShowCardList()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// デッキをコードから取得済みなら再取得しない
			if (_uiCardList.getCardNum() > 0)
			{
				ShowUICardList();
			}
			else
			{
				UIManager.GetInstance().createInSceneCenterLoading();
				var task = new GetDeckDataFromCodeTask();
				task.SetParameter(_productInfo.deck_code);
				// Built-in result-code popups are switched off; errors go to the shop's deck-code
				// error callback instead.
				task.SkipAllCuteResultCodeCheckErrorPopup();
				StartCoroutine(NetworkManager.Connect(task, OnSuccessDeckCodeInfo, onErrorCallback: ShopCommonUtility.OnResultCodeErrorDeckCodeInfo));
			}
		}

		private void OnSuccessDeckCodeInfo(Cute.NetworkTask.ResultCode resultCode)
		{
			StartCoroutine(LoadCardAndShowUICardList());
		}

		private IEnumerator LoadCardAndShowUICardList()
		{
			// Reads the card ids from the global deck data that the deck-code task filled.
			List<int> cardIdList = Wizard.Data.DeckDataFromDeckCode.card_ids.ToList();
			List<string> assetList = _uiCardList.GetLoadFileList(cardIdList);
			yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(assetList));
			// Recorded here so that OnCloseWindow can release these assets.
			_loadedCardList.AddRange(assetList);
			// Ids are sorted by the card manager before being added, so the list appears in that
			// order.
			List<int> sortedList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(cardIdList);
			for (int i = 0; i < sortedList.Count; i++)
			{
				_uiCardList.addScrollItem(sortedList[i]);
			}
			yield return null;
			UIManager.GetInstance().closeInSceneCenterLoading();

			ShowUICardList();
		}

		private void ShowUICardList()
		{
			_uiCardList.SetActive(true);
			_uiCardList.ResetScroll();
		}

		private void _SetSupplyList(BuildDeckProductInfo info, UIGrid _parentGrid)
		{
			// With no rewards, the heading and divider are hidden and _nextPosY stays at the
			// grid's top.
			if (info.rewardInfoList.Count <= 0)
			{
				_labelSetHead.SetActive(false);
				_topLineCardList.SetActive(false);
				return;
			}

			_labelSetHead.SetActive(true);
			_topLineCardList.SetActive(true);
			_AddSupplyList(_parentGrid, info.rewardInfoList);
			// Moves the position down past the reward rows plus a 30-unit gap; for example, 2
			// rewards with a cell height of 40 lower it by 110.
			_nextPosY -= info.rewardInfoList.Count * _parentGrid.cellHeight + 30f;
		}

		private void _AddSupplyList(UIGrid _parentGrid, List<ShopCommonRewardInfo> rewardInfoList)
		{
			string supplyType = null;
			string supplyName = null;
			for (int i = 0; i < rewardInfoList.Count; i++)
			{
				var item = NGUITools.AddChild(_parentGrid.gameObject, _SupplyTemplate);
				item.SetActive(true);
				// Each supply row uses label 0 for the reward type and label 1 for the reward
				// name.
				UILabel[] labels = item.GetComponent<NguiObjs>().labels;
				ShopCommonUtility.GetRewardNames(rewardInfoList[i], out supplyType, out supplyName);
				labels[SUPPLY_TYPE_LABEL_INDEX].text = supplyType;
				labels[SUPPLY_NAME_LABEL_INDEX].text = supplyName;
			}

			_parentGrid.Reposition();
		}
	}
}
