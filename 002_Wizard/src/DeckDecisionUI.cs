/*
 * Shows a deck's name with an optional simple-stage toggle and, on request, opens a card list view
 * for that deck. A click lazily creates a card detail panel and a card list from prefabs, then a
 * coroutine loads the card icon assets, fills the list, hides the surrounding dialogs and shows
 * the list. Closing the list through DeckViewClose releases the loaded assets, shows the dialogs
 * again and destroys both views, so the next click builds them anew. OnDestroy does the same
 * cleanup if the object goes away while the views still exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Wizard.Dialog.Setting;
using Cute;

using Button = UIButton;
using Label = UILabel;

public class DeckDecisionUI : MonoBehaviour
{
	///	カードの詳細を表示するZ位置
	protected const float CARD_DETAIL_Z = -300;
	///	名前表示ラベル
	[SerializeField]
	private Label m_text = null;
	[SerializeField]
	private ItemToggle m_simpleStageToggle;
	[SerializeField]
	
	private GameObject _uiCardListPrefab = default(GameObject);
	[SerializeField]
	
	private GameObject _cardDetailPrefab = default(GameObject);
	public DeckData DeckData {
		get;
		set;
	}
	public string DeckName {
		get;
		set;
	}
	public virtual void Start()
	{
		//	カードの詳細を表示するレイヤー
		DetailLayer = LayerMask.NameToLayer("MyPage");
		UIWidget _widget = GetComponent<UIWidget>();
		// SetMultiDeckText may run before Start; this flag keeps its text from being replaced by
		// the deck name here.
		if (!_textSetEnd)
		{
			m_text.text = Wizard.Data.SystemText.Get("Card_0006", DeckName);
		}
		// The toggle's visibility and the widget pivot change together: centered with the toggle,
		// bottom-aligned without it.
		if (IsShowSimpleStageOption)
		{
			SettingToggle_SimpleStage();
			_widget.pivot = UIWidget.Pivot.Center;
		}
		else
		{
			m_simpleStageToggle.gameObject.SetActive(false);
			_widget.pivot = UIWidget.Pivot.Bottom;
		}
	}
	/// <summary>
	/// マルチデッキ時にテキストを変更するメソッド
	/// </summary>
	public void SetMultiDeckText()
	{
		m_text.text = Wizard.Data.SystemText.Get("RoomBattle_0091");
		_textSetEnd = true;
	}
	/// <summary>
	/// カード詳細表示クラス
	/// </summary>
	protected CardDetailUI CardDetail {
		get;
		set;
	}
	protected UICardList UiCardList {
		get;
		set;
	}
	protected List<string> _loadCardAssetList;
	public bool IsShowSimpleStageOption {
		get;
		set;
	}

	private bool _textSetEnd;
	/// <summary>
	/// Static, so all instances share it; Start sets it, and it is used for the detail panel's
	/// layer and, by name, for the card list.
	/// </summary>
	protected static int DetailLayer;
	/// <summary>
	/// 消滅時の終了処理
	/// </summary>
	protected void OnDestroy()
	{
		//	終了しようとしているシーンでロードしたリソースが残っているとシーン遷移できなくなる
		//	そのため削除する
		if (_loadCardAssetList != null)
		{
			ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
			_loadCardAssetList = null;
		}
		if (UiCardList != null)
		{
			Destroy(UiCardList.gameObject);
			UiCardList = null;
		}
		if (CardDetail != null)
		{
			Destroy(CardDetail.gameObject);
			CardDetail = null;
		}
	}
	protected ItemToggle SettingToggle_SimpleStage(bool isSperatorUse = true)
	{
		var systemText = Wizard.Data.SystemText;

		var itemToggle = m_simpleStageToggle;
		itemToggle.SetTitleLabel(systemText.Get("OtherConfig_0022"));
		itemToggle.SetValue(Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SIMPLE_STAGE), true);

		// Every change is written back to the saved preference, so the setting persists; each call
		// to this method adds another callback.
		itemToggle.AddChangeCallback(new EventDelegate.Callback(() => {
			var value = itemToggle.GetValue();
			Wizard.PlayerPrefsWrapper.SetBool(Wizard.PlayerPrefsWrapper.SIMPLE_STAGE, value);
		}));

		if (isSperatorUse) {
			itemToggle.SetActive_SeparatorLine(true);
		}

		return itemToggle;
	}
	/// <summary>
	/// デッキ一覧表示処理
	/// </summary>
	public void OnClickCreateCardList()
	{
		UIManager.GetInstance().createInSceneCenterLoading (false,false,true);

		// Both views are reused while open; DeckViewClose destroys and nulls them, so a click
		// after closing creates fresh ones.
		if (this.CardDetail == null)
		{
			//	カード詳細
			this.CardDetail = Instantiate(_cardDetailPrefab).GetComponent<CardDetailUI>();
			// Placed under the grandparent, outside the parent dialog that DialogSetDisp hides
			// while the list is shown.
			this.CardDetail.transform.parent = this.transform.parent.parent;
			this.CardDetail.transform.localPosition = new Vector3(0f, 0f, CARD_DETAIL_Z);
			this.CardDetail.transform.localScale = Vector3.one;
			
			this.CardDetail.Initialize( DetailLayer);
			this.CardDetail.IsShowFlavorTextButton = true;
			this.CardDetail.IsShowVoiceButton = true;
			this.CardDetail.IsShowEvolutionButton = true;
			this.CardDetail.IsCardTextDialogLayerSet = false;
			//	レイヤー設定
			UIManager.GetInstance().SetLayerRecursive(this.CardDetail.gameObject.transform, DetailLayer);
		}
		if (this.UiCardList == null)
		{
			bool isMyPage = false;
			if(UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
			{
				isMyPage = true;
			}
			//	カード一覧
			this.UiCardList = Instantiate(_uiCardListPrefab).GetComponent<UICardList>();
			// DeckViewClose is given as the close callback, so closing the list runs the cleanup
			// here.
			this.UiCardList.Init( this.transform.parent.parent.gameObject, this.CardDetail,
			                     null,
			                     DeckViewClose,LayerMask.LayerToName(DetailLayer),isMyPage);
			this.UiCardList.SetActive(false);
		}
		//	詳細
		this.CardDetail.gameObject.SetActive(false);
			
		// The loading overlay opened above is closed at the end of this coroutine.
		base.StartCoroutine (CardLoadCoroutine (DeckData));
	}
	IEnumerator CardLoadCoroutine(DeckData inDeckData)
	{
			
		IList<int> deckList = inDeckData.GetCardIdList();
		string deckName = inDeckData.GetDeckName();
		this.UiCardList.RemoveData();
		this.UiCardList.SetDeckName(deckName);
		this.UiCardList.SetClan((CardBasePrm.ClanType)inDeckData.GetDeckClassID());

		// Stays false until the icons are loaded, the items added and the list shown.
		this.UiCardList._loadingEnd = false;
		// カードのアイコンのロード
		_loadCardAssetList = this.UiCardList.GetLoadFileList(deckList as List<int>);
		// Icons must be loaded before items are added; the asset list is kept in the field so
		// DeckViewClose or OnDestroy can release it.
		yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList));
			
		// カード情報の取得
		foreach (int loopId in deckList)
		{
			this.UiCardList.addScrollItem(loopId);
		}
		// Waits one frame after adding items before swapping the dialogs for the list.
		yield return null;
		DialogSetDisp(false);
		this.UiCardList.SetActive(true);
		UIManager.GetInstance().closeInSceneCenterLoading(true);

			
		this.UiCardList._loadingEnd = true;
	}
	/// <summary>
	/// デッキ一覧終了処理
	/// </summary>
	protected void DeckViewClose()
	{
		//	一覧
		this.UiCardList.SetActive(false);
		// Nulling the field keeps OnDestroy from removing the same group a second time.
		if (_loadCardAssetList != null)
		{
			ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
			_loadCardAssetList = null;
		}
			DialogSetDisp(true);
			Destroy(this.UiCardList.gameObject);
			Destroy(this.CardDetail.gameObject);
			this.UiCardList = null;
			this.CardDetail = null;
	}
	protected void DialogSetDisp(bool inDisp)
	{
		// The global deck dialog and the parent's DialogBase are always shown or hidden together.
		UIManager.GetInstance().DeckDialog.SetActive(inDisp);
		this.transform.parent.gameObject.GetComponent<DialogBase>().SetActive(inDisp);
	}
}
