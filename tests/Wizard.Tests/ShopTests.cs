/*
 * Drives the running client through its own screens: it taps objects by name, advances frames with
 * Engine.RunUntil and Engine.RunFrames, and then reads the server's JSON state under
 * GameServer.SyncRoot to see what actually changed. The tests share one game, so each one reads a
 * count before acting and asserts a difference rather than an absolute value, and each closes its
 * dialogs so the next flow's taps don't land on a leftover one. The helpers build on one another:
 * OpenShopMenu settles my page on the shop footer, TapWhenReady waits for an unlocked screen with
 * the object shown, and OpenSleeveShop and BuySleeve use both. Outside effects are read from
 * recorders: Steam orders, opened URLs, the clipboard, the uploads and the achievement reports.
 */
using System.Linq;
using Cute;
using LitJson;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop (crystals, sleeves, class skins), video hosting, sharing and web views, reached from my page
/// through the screens' own buttons and handlers.
/// </summary>
public class ShopTests
{
	[Fact]
	public void TheCrystalShopListsTheServersProductsAndMoneyStaysUnpaidUnlessSteamAuthorizes()
	{
		OpenShopMenu();
		TapWhenReady("ButtonList5.buttons2");
		// The failure message carries the current scene and the number of open dialogs, so a
		// timeout shows where navigation stopped.
		Assert.True(Engine.RunUntil(() => GameObject.Find("Product_pc_crystal_0100") != null, 600), "the crystal products are listed: " + TestGame.Scene + " dialogs " + Object.FindObjectsOfType<DialogBase>().Length);
		Assert.Equal(new[] { "pc_crystal_0100", "pc_crystal_0500", "pc_crystal_1000" }, PaymentPC.GetInstance().ProductIdList);

		// The balance is read before the first purchase. With no authorization armed, the order
		// made by the confirm tap is expected to end Denied and leave this count unchanged.
		int crystals = ServerCount("crystal");
		TestGame.Tap("Product_pc_crystal_0100");
		TestGame.Tap("button1");
		Engine.RunFrames(60);
		Assert.Equal(SteamMicroTxn.OrderStatus.Denied, SteamMicroTxn.Orders.Last().Status);
		Assert.Equal(crystals, ServerCount("crystal"));

		// Only the next order is authorized. A second confirm tap places it, and the 100-crystal
		// product must raise the server count by exactly 100, for example from 500 to 600.
		SteamMicroTxn.AuthorizeNextOrder();
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => ServerCount("crystal") == crystals + 100, 600), "an authorized order is credited");
		Assert.Equal(SteamMicroTxn.OrderStatus.Succeeded, SteamMicroTxn.Orders.Last().Status);
		CloseDialogs();
	}

	[Fact]
	public void SleevesAndClassSkinsBoughtWithCrystalsOrRupiesLandInTheUsersState()
	{
		OpenSleeveShop();
		int rupies = ServerCount("rupy");
		// Sleeve 102 bought with rupies costs 1000. In these assertions the owned sleeve id is the
		// product id plus 3000000, so 102 becomes 3000102.
		BuySleeve(102, "m_buttonRupy");
		Assert.Equal(rupies - 1000, ServerCount("rupy"));
		Assert.Contains(3000102, ServerSleeves());

		OpenShopMenu();
		TapWhenReady("ButtonList5.buttons0");
		TapWhenReady("InfoSupply.buttons1");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.ClassSkinPurchasePage && !UIManager.GetInstance().IsLocked(), 3000), "the class skin shop opens");
		Assert.True(Engine.RunUntil(() => GameObject.Find("SkinPlate_201") != null, 600), "the class skins are listed");
		// The skin products are expected in server order, 101 before 201.
		Assert.Equal(new[] { 101, 201 }, Object.FindObjectOfType<ClassSkinPurchasePage>().ProductList.Select(p => p.leader_skin_id));

		// A skin's plate, how to pay, the confirmation: the skin is the player's.
		rupies = ServerCount("rupy");
		TestGame.Tap("SkinPlate_101");
		TestGame.Tap("m_buttonRupy");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId(101).IsAcquired, 600), "the bought skin is owned");
		// Skin 101 paid in rupies costs 800.
		Assert.Equal(rupies - 800, ServerCount("rupy"));
		CloseDialogs();
		// Crystals short of its price: the shortage popup, nothing bought.
		TestGame.Tap("SkinPlate_201");
		TestGame.Tap("m_buttonCrystal");
		// The open dialog's title must be the Shop_0026 text, and skin 201 must stay unowned
		// afterwards.
		Assert.Equal(Wizard.Data.SystemText.Get("Shop_0026"), UIManager.GetInstance().NowOpenDialog.GetTitleText());
		CloseDialogs();
		Assert.False(GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId(201).IsAcquired);

		// The bought skin chosen in the profile on its class's page: the picker cancelled once, then its OK.
		TestGame.ToMyPage();
		MyPageUINew.GetInstance().ChangeMenu((int)Wizard.Footer.FooterUI.OTHER);
		TapWhenReady("ProfileButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Profile && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.True(UICamera.Click(Object.FindObjectsOfType<Wizard.UI.Common.Tab>().First(t => t.name == "Class_2(Clone)").gameObject));
		// The picker is cancelled first (button2), which leaves leader_skin_id at 2, and then
		// confirmed (button1), which sets it to 101. Index 1 of user_class_list is the entry this
		// test reads for the Class_2 tab.
		foreach (string button in new[] { "button2", "button1" })
		{
			Assert.True(UICamera.Click(GameObject.Find("ClassPage_2").transform.Find("ChangeSkinBtn").gameObject));
			Assert.True(UICamera.Click(GameObject.Find("Item_101").transform.Find("_obj_collider").gameObject));
			TestGame.Tap(button);
			Engine.RunFrames(30);
			// Every read of GameServer.State in this class takes GameServer.SyncRoot first.
			lock (GameServer.SyncRoot)
			{
				Assert.Equal(button == "button1" ? 101 : 2, (int)GameServer.State["user_class_list"][1]["leader_skin_id"]);
			}
		}
		Assert.Contains("_charaNameLabel: Aldric (Winter Garb)", GameStart.Show());

		// 250 rupies left: a sleeve's greyed rupy button takes no tap, crystals buy it; then series 2's one sleeve.
		OpenSleeveShop();
		// Free and paid crystals are summed, so the check holds whichever pool the 100-crystal
		// price is drawn from.
		int crystals = ServerCount("free_crystal") + ServerCount("crystal");
		BuySleeve(101, "m_buttonCrystal", "m_buttonRupy");
		Assert.Equal(crystals - 100, ServerCount("free_crystal") + ServerCount("crystal"));
		Assert.Contains(3000101, ServerSleeves());
		// DrumrollItem_1 switches the list to series 2, and the wait for an unlocked screen lets
		// its plates fill before they are bought from.
		TestGame.Tap("DrumrollItem_1");
		Assert.True(Engine.RunUntil(() => !UIManager.GetInstance().IsLocked(), 600));
		BuySleeve(201, "m_buttonCrystal");
		Assert.Contains(3000201, ServerSleeves());
		// Series 1, 2 and 1 again: each lists all its sleeves, a bought one reading "Purchased" alone.
		string[] series1 = { "101 Purchased", "102 Purchased", "103 Get" };
		// Switching from series 1 to 2 and back checks that each switch rebuilds the plates
		// instead of keeping the previous series' ones.
		TestGame.Tap("DrumrollItem_0");
		Assert.True(Engine.RunUntil(() => !UIManager.GetInstance().IsLocked(), 600));
		Assert.Equal(series1, ShownPlates());
		TestGame.Tap("DrumrollItem_1");
		Assert.Equal(new[] { "201 Purchased" }, ShownPlates());
		TestGame.Tap("DrumrollItem_0");
		Assert.Equal(series1, ShownPlates());
	}

	[Fact]
	public void ABroadcastStartsAndStopsAndARecordingUploadsThroughTheHud()
	{
		TestGame.ToMyPage();
		SwitchVideoMode("_buttonPublish", Wizard.Dialog.Setting.SettingBase.ID.PUBLISH_MODE);

		// The same play button starts the broadcast and, on the second tap, stops it.
		TestGame.Tap("_buttonPlay");
		Assert.True(NicoNico.SharedInstance.Publisher.IsPublishing);
		Assert.Equal(Wizard.Data.SystemText.Get("VideoHosting_0018"), GameObject.Find("_labelStatus").GetComponent<UILabel>().text);

		TestGame.Tap("_buttonPlay");
		Assert.False(NicoNico.SharedInstance.Publisher.IsPublishing);
		CloseDialogs();

		// The recording mode switch, a recording through the HUD, and its upload.
		SwitchVideoMode("_buttonRecord", Wizard.Dialog.Setting.SettingBase.ID.RECORD_MODE);
		// The upload count is read before recording, so success is a count that rises by one.
		int uploads = NicoNico.SharedInstance.Uploads.Count;
		TestGame.Tap("_buttonPlay");
		Assert.True(NicoNico.SharedInstance.IsRecording);
		// The other menu's account entry while recording: a notice, not the data transfer menu.
		TestGame.Tap("AccountButton");
		Assert.Contains(Wizard.Data.SystemText.Get("VideoHosting_0056"), UIManager.GetInstance().NowOpenDialog.Describe());
		// button1 dismisses the notice, then play stops the recording and button2 on the following
		// dialog is expected to lead to the upload.
		TestGame.Tap("button1");
		TestGame.Tap("_buttonPlay");
		Assert.False(NicoNico.SharedInstance.IsRecording);
		TestGame.Tap("button2");
		Assert.True(Engine.RunUntil(() => NicoNico.SharedInstance.Uploads.Count == uploads + 1, 600), "the recording is uploaded");
		CloseDialogs();
		// Turns record mode off and rebuilds the home HUD, so the shared game does not stay in
		// record mode for later tests.
		VideoHostingUtil.SetRecordModeEnable(false);
		VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Home);
		Engine.RunFrames(10);
	}

	[Fact]
	public void SharesAndWebViewsOpenTheirUrlsAndAchievementsAreReported()
	{
		// A build deck's details: its cards listed from its deck code, and its code copied.
		OpenShopMenu();
		TapWhenReady("ButtonList5.buttons1");
		TapWhenReady("InfoCard.buttons1");
		TapWhenReady("_eventListenerDeckImage");
		TestGame.Tap("BtnShowCardList");
		Assert.True(Engine.RunUntil(() => GameStart.Show().Contains("_cardNumLabel: 40/40"), 600), "the deck's cards are listed: " + GameStart.Show());
		Assert.Contains("Card_100111010: Moss Fawn ×3", GameStart.Show());
		TestGame.Tap("BtnCopyDeckCode");
		// The copied deck code is read back from Cute.NativePluginWrapper.Clipboard, and the
		// dialog that follows must also show it.
		Assert.Equal("bd1001", Cute.NativePluginWrapper.Clipboard);
		Assert.Contains("bd1001", UIManager.GetInstance().NowOpenDialog.Describe());
		CloseDialogs();

		TestGame.ToMyPage();
		MyPageUINew.GetInstance().ChangeMenu((int)Wizard.Footer.FooterUI.OTHER);
		Engine.RunFrames(30);
		TestGame.Tap("HelpButton");
		// Each help, terms or web view entry opens a confirm dialog first, and only its button1
		// adds the URL to Application.OpenedUrls.
		TestGame.Tap("button1");
		Assert.Equal(Wizard.Data.SystemText.Get("URL_0011_steam"), Application.OpenedUrls.Last());
		TestGame.Tap("TermsButton");
		TestGame.Tap("button1");
		Assert.Equal(Wizard.Data.SystemText.Get("URL_0005_steam"), Application.OpenedUrls.Last());

		UIManager.GetInstance().OpenWebView(UIManager.WebViewType.INFO);
		TestGame.Tap("button1");
		Assert.Equal(Wizard.Data.SystemText.Get("URL_0004_steam"), Application.OpenedUrls.Last());
		UIManager.GetInstance().OpenWebView(UIManager.WebViewType.PRIVACY_POLICY);
		TestGame.Tap("button1");
		Assert.Equal(Wizard.Data.SystemText.Get("URL_0007_steam"), Application.OpenedUrls.Last());
		UIManager.GetInstance().OpenGachaRateWebView(10001);
		TestGame.Tap("button1");
		// The gacha id 10001 is passed as the argument of the URL_0010_steam text.
		Assert.Equal(Wizard.Data.SystemText.Get("URL_0010_steam", "10001"), Application.OpenedUrls.Last());

		// The share gets a new GameObject with a Twitter component. The card list includes the
		// same id twice, and the share must still end in an opened tweet intent URL.
		new GameObject("TwitterShareObject").AddComponent<Twitter>().TweetDataFromPortal(new[] { 100011010, 100011010, 100011020 }, CardBasePrm.ClanType.MIN, Wizard.GenerateDeckCodeTask.SubmitDeckType.TWO_PICK);
		Assert.True(Engine.RunUntil(() => GameObject.Find("button1") != null, 600), "the share asks to open the browser");
		TestGame.Tap("button1");
		Assert.StartsWith("http://twitter.com/intent/tweet?text=", Application.OpenedUrls.Last());

		AchievementManager.ReleaseAchievement("first_purchase");
		// An achievement counts as reported when Social.Reports holds its id with progress 100.0.
		Assert.Contains(new System.Collections.Generic.KeyValuePair<string, double>("first_purchase", 100.0), Social.Reports);
		CloseDialogs();
	}

	/// <summary>The other menu's video settings (agreed to first if asked), a mode's settings, its switch flipped, OK.</summary>
	[Fact]
	public void AnItemExchangeTakesTheItemPaidAndGivesTheItemBought()
	{
		OpenShopMenu();
		TapWhenReady("ButtonList5.buttons0");
		TapWhenReady("InfoSupply.buttons2");
		Assert.True(Engine.RunUntil(() => !UIManager.GetInstance().IsLocked() && GameObject.Find("_btnBuyItem") != null, 600), "the exchange list is shown");

		// The first entry: a Basic Pack Ticket (item 1) for 200 red ether.
		int redEther = ServerCount("red_ether");
		int tickets = ServerTickets();
		// Only the ticket count and the red ether balance are checked after this click;
		// ServerTickets sums item 1 over all its entries.
		Assert.True(UICamera.Click("_btnBuyItem", 1));
		Engine.RunFrames(30);
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => ServerTickets() == tickets + 1, 600), "the ticket bought is the player's");
		Assert.Equal(redEther - 200, ServerCount("red_ether"));
		CloseDialogs();
	}

	/// <summary>
	/// Opens the video hosting entry of the other menu. The agreement toggle and its OK are tapped
	/// only when the agreement screen is shown, since it may already have been accepted. The first
	/// toggle of the chosen mode's settings item is clicked, including an inactive one, so each
	/// call flips the mode rather than setting it, and the dialog's OK then applies the change.
	/// </summary>
	private static void SwitchVideoMode(string settingsButton, Wizard.Dialog.Setting.SettingBase.ID mode)
	{
		MyPageUINew.GetInstance().ChangeMenu((int)Wizard.Footer.FooterUI.OTHER);
		Engine.RunFrames(30);
		TestGame.Tap("VideoHostingButton");
		if (GameObject.Find("_toggleAgree") != null)
		{
			TestGame.Tap("_toggleAgree");
			TestGame.Tap("button1");
		}
		TestGame.Tap(settingsButton);
		Wizard.Dialog.Setting.SettingBase setting = UIManager.GetInstance().NowOpenDialog.GetComponentInChildren<Wizard.Dialog.Setting.SettingBase>();
		Assert.True(UICamera.Click(setting.FindItem(mode).GetComponentsInChildren<UIToggle>(true).First().gameObject));
		Engine.RunFrames(10);
		TestGame.Tap("button1");
	}

	/// <summary>My page's shop menu (the footer's shop button), once its cards have stopped moving.</summary>
	private static void OpenShopMenu()
	{
		TestGame.ToMyPage();
		Engine.RunFrames(120);
		MyPageUINew.GetInstance().ChangeMenu((int)Wizard.Footer.FooterUI.SHOP);
		// The shop buttons are tapped only once ButtonList5 exists and its cards have stopped
		// moving, so a tap doesn't land on a card still in motion.
		Assert.True(Engine.RunUntil(() => GameObject.Find("ButtonList5") != null && !GameObject.Find("ButtonList5").GetComponent<MyPageIconMove>().IsCardMoving, 600));
		Engine.RunFrames(60);
	}

	/// <summary>A tap once the screen is not locked and the object is shown.</summary>
	private static void TapWhenReady(string name)
	{
		Assert.True(Engine.RunUntil(() => !UIManager.GetInstance().IsLocked() && GameObject.Find(name) != null, 600), name + " is shown");
		TestGame.Tap(name);
	}

	/// <summary>My page's shop menu, its supply card, then the sleeve shop with its plates filled.</summary>
	private static void OpenSleeveShop()
	{
		OpenShopMenu();
		TapWhenReady("ButtonList5.buttons0");
		TapWhenReady("InfoSupply.buttons0");
		// The wait also needs a plate with ProductInfo set, because BuySleeve picks its plate by
		// ProductInfo's product id.
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.CardSleevePurchasePage && !UIManager.GetInstance().IsLocked()
			&& Object.FindObjectsOfType<CardSleevePlate>().Any(p => p.ProductInfo != null), 3000), "the sleeve shop lists its products: " + TestGame.Scene + " locked " + UIManager.GetInstance().IsLocked() + " plates " + Object.FindObjectsOfType<CardSleevePlate>().Length + " " + Object.FindObjectsOfType<DialogBase>().Length);
	}

	/// <summary>The product's plate's buy button, the currency's button (a greyed one's tap refused first), then the confirm dialog's buy.</summary>
	private static void BuySleeve(int productId, string currencyButton, string greyedButton = null)
	{
		// First throws when no shown plate carries the product, so a missing product fails the
		// test right here.
		CardSleevePlate plate = Object.FindObjectsOfType<CardSleevePlate>().First(p => p.ProductInfo != null && p.ProductInfo.product_id == productId);
		Assert.True(UICamera.Click(plate.transform.Find("m_BtnBuy").gameObject));
		Engine.RunFrames(30);
		// With no greyed button given, the && short-circuits, no click is made and the assertion
		// passes. Otherwise UICamera.Click on the greyed button must return false.
		Assert.False(greyedButton != null && UICamera.Click(greyedButton), "a greyed button takes no tap");
		TestGame.Tap(currencyButton);
		TestGame.Tap("button1");
		// The purchase is complete once the screen unlocks. The extra frames let the result
		// dialogs appear, so CloseDialogs closes them too.
		Assert.True(Engine.RunUntil(() => !UIManager.GetInstance().IsLocked(), 600));
		Engine.RunFrames(60);
		CloseDialogs();
	}

	/// <summary>The shown sleeve plates: each product id with its shown buy caption or purchased label.</summary>
	private static string[] ShownPlates()
	{
		// Only plates active in the hierarchy are listed. Sorting makes the order not depend on
		// FindObjectsOfType, for example "101 Purchased", "102 Purchased", "103 Get".
		return Object.FindObjectsOfType<CardSleevePlate>().Where(p => p.gameObject.activeInHierarchy).Select(p => p.ProductInfo.product_id
			+ string.Concat(p.GetComponentsInChildren<UILabel>().Where(l => (l.name == "m_LabelBuy" || l.name == "m_LabelPurchased") && l.text != "").Select(l => " " + l.text))).OrderBy(s => s).ToArray();
	}

	private static void CloseDialogs()
	{
		// Every DialogBase found at this moment is closed, and the frames after the loop let the
		// closes take effect before the next tap.
		foreach (DialogBase dialog in Object.FindObjectsOfType<DialogBase>())
		{
			dialog.Close();
		}
		Engine.RunFrames(30);
	}

	private static int ServerCount(string key)
	{
		lock (GameServer.SyncRoot)
		{
			// The user_crystal_count object holds the crystal, free_crystal, rupy and red_ether
			// balances used above. Each is read as an int.
			return (int)GameServer.State["user_crystal_count"][key];
		}
	}

	private static int ServerTickets()
	{
		lock (GameServer.SyncRoot)
		{
			JsonData list = GameServer.State["user_item_list"];
			// Sums "number" over every entry with item_id 1, giving 0 when there is none.
			return Enumerable.Range(0, list.Count).Where(i => (int)list[i]["item_id"] == 1).Sum(i => (int)list[i]["number"]);
		}
	}

	private static int[] ServerSleeves()
	{
		lock (GameServer.SyncRoot)
		{
			JsonData list = GameServer.State["user_sleeve_list"];
			// Lists the owned sleeve ids in the server list's order, and Assert.Contains ignores
			// that order.
			return Enumerable.Range(0, list.Count).Select(i => (int)list[i]["sleeve_id"]).ToArray();
		}
	}
}
