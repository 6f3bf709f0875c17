using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens outside battle reached from my page through its own buttons: my page itself, the
/// deck list and editor, the card list and detail, card craft and destruct, and the card packs.
/// </summary>
public class ScreenTests
{
	private const int DECK_MENU = 4;
	private const int SHOP_MENU = 5;

	/// <summary>A card of the shipped master that the user state holds from the start.</summary>
	private const int ROADSIDE_SQUIRE = 100011010;

	/// <summary>A silver (rarity 2) card the user state holds from the start, on a later page of the card list.</summary>
	private const int WYRM_ALTAR = 100422080;

	/// <summary>A Grove (class 1) card of cost 2 on the craft screen's first page, beside the neutral Roadside Squire.</summary>
	private const int BRIAR_ARCHER = 100111020;

	[Fact]
	public void MyPageShowsHeaderFooterNewsAndBanners()
	{
		ToMyPageMenu(0);
		Assert.Equal(Rupies().ToString(), Label("OriginalTopBar.labels1"));
		Assert.Equal(Wizard.PlayerStaticData.UserCrystalCount.ToString(), Label("OriginalTopBar.labels2"));

		// The footer switches my page's menus.
		Tap("prefabFooter._underButtons" + DECK_MENU);
		Assert.True(WaitFor(() => UIManager.GetInstance()._Footer.CurrentIndex == DECK_MENU));
		Assert.NotNull(GameObject.Find("ButtonList4.buttons0"));
		Tap("prefabFooter._underButtons0");

		// The banners from the server, one page each.
		MyPageBanner banner = Object.FindObjectOfType<MyPageBanner>();
		Assert.NotNull(banner);
		List<string> images = banner.GetComponentsInChildren<UITexture>().Select(t => t.mainTexture == null ? null : t.mainTexture.name).ToList();
		Assert.Contains("banner_card_pack_10001", images);
		Assert.Contains("banner_mission", images);
		// A tap on an arrow holds it for a frame: the banners slide left, then right again.
		int front = BannerInFront();
		Tap("_buttonLeftObject");
		Assert.Equal((front + images.Count - 1) % images.Count, BannerInFront());
		Tap("_buttonRightObject");
		Assert.Equal(front, BannerInFront());
		// A path that names no banner taps nothing.
		Assert.False(UICamera.Click("GameMgr/UIManager(Clone)/UIRoot/CameraUI/MyPageSub/m_OtherObj/_myPageBannerPrefab(Clone)/_uiWrapContent/12"));

		// The news opens the information page (in the browser).
		Tap("InfoButton");
		Assert.Equal(Wizard.Data.SystemText.Get("Common_0036"), TopDialog().GetTitleText());
		// Its back view takes a tap on the footer behind it.
		Assert.False(UICamera.Click("prefabFooter._underButtons" + DECK_MENU));
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Engine.RunFrames(30);
		Assert.Equal(Wizard.Data.SystemText.Get("URL_0004_steam"), Application.OpenedUrls.Last());
		BackToMyPage();
	}

	[Fact]
	public void DeckSavedReloadsWithItsCardsAndItsCodeImports()
	{
		ToMyPageMenu(DECK_MENU);
		Tap("ButtonList4.buttons0");
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.DeckList));

		// A copy out of deck 1, saved, is gone from the server's deck and from the reloaded deck.
		OpenDeck1();
		int before = DeckCards(1).Count(id => id == ROADSIDE_SQUIRE);
		Assert.True(before > 0);
		Tap("Deck_" + ROADSIDE_SQUIRE);
		Tap("SaveButton");
		Assert.True(WaitFor(() => DeckCards(1).Count(id => id == ROADSIDE_SQUIRE) == before - 1), "the server holds the saved deck");
		CloseTopDialog();
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList);
		OpenDeck1();
		Assert.EndsWith("×" + (before - 1), Label("Deck_" + ROADSIDE_SQUIRE));

		// Its deck code, and the deck built from the code.
		string lastCode = Wizard.Data.GenerateDeckCode == null ? null : Wizard.Data.GenerateDeckCode.deck_code;
		Tap("DeckCodeButton");
		Assert.True(WaitFor(() => Wizard.Data.GenerateDeckCode != null && !string.IsNullOrEmpty(Wizard.Data.GenerateDeckCode.deck_code) && Wizard.Data.GenerateDeckCode.deck_code != lastCode));
		string code = Wizard.Data.GenerateDeckCode.deck_code;
		lock (GameServer.SyncRoot)
		{
			Assert.True(GameServer.State["deck_codes"].ContainsKey(code));
		}
		CloseTopDialog();

		// The copy goes back, so the deck is whole again for the others.
		Tap("Pool_" + ROADSIDE_SQUIRE);
		Tap("SaveButton");
		Assert.True(WaitFor(() => DeckCards(1).Count(id => id == ROADSIDE_SQUIRE) == before));
		CloseTopDialog();

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList);
		Tap("CreateDeckButton");
		Tap("m_btnDeckCode");
		Assert.True(WaitFor(() => TopDialog() != null && TopDialog().InputAreaObjs != null));
		DialogBase input = TopDialog();
		Assert.True(UICamera.Click(input.InputAreaObjs.labels[0].gameObject));
		Input.TypeText(code);
		Engine.RunFrames(5);
		Assert.Equal(code, input.InputAreaObjs.labels[0].text);
		Assert.True(UICamera.Click(Child(input.gameObject, "button1")));
		Assert.True(WaitFor(() => TopDialog() != null && TopDialog().GetInstanceID() > input.GetInstanceID()), "the code's deck is found");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.DeckCardEdit && GameObject.Find("Deck_" + ROADSIDE_SQUIRE) != null), "the deck of the code opens in the editor, not " + TestGame.Scene);
		Assert.EndsWith("×" + (before - 1), Label("Deck_" + ROADSIDE_SQUIRE));
		CloseTopDialog();
		BackToMyPage();
	}

	[Fact]
	public void CardListShowsTheCardsAndTheirDetail()
	{
		ToMyPageMenu(DECK_MENU);
		Tap("ButtonList4.buttons1");
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.CardAllList && GameObject.Find("Card_" + ROADSIDE_SQUIRE) != null));
		GameObject card = GameObject.Find("Card_" + ROADSIDE_SQUIRE);
		Assert.Equal("Roadside Squire", Label(card, "NameLabel"));
		Assert.Equal("×" + OwnedCards(ROADSIDE_SQUIRE), Label(card, "_numLabel"));

		Tap("Card_" + ROADSIDE_SQUIRE);
		Assert.True(WaitFor(() => Label("_nameValueLabel") == "Roadside Squire"), GameStart.Show());
		Assert.Equal("50", Label("_redEtherUseValueLabel"));
		Tap("ReturnButton");
		BackToMyPage();
	}

	[Fact]
	public void CardDetailFlickedCrossesThePageEnd()
	{
		ToMyPageMenu(DECK_MENU);
		Tap("ButtonList4.buttons1");
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.CardAllList && (Label("PageLabel") ?? "").StartsWith("1/")));
		// The first page's last card opened; a left swipe turns the page and shows its first card, a right one goes back.
		string last = System.Text.RegularExpressions.Regex.Matches(GameStart.Show(), "Card_[0-9]+").Last().Value;
		string lastName = Label(GameObject.Find(last), "NameLabel");
		Tap(last);
		Assert.True(WaitFor(() => Label("_nameValueLabel") == lastName));
		Assert.True(UICamera.Swipe("Frame", 0, new Vector2(-300, 0)));
		Assert.True(WaitFor(() => Label("PageLabel").StartsWith("2/") && Label("_nameValueLabel") == Label(GameObject.Find(System.Text.RegularExpressions.Regex.Match(GameStart.Show(), "Card_[0-9]+").Value), "NameLabel")), GameStart.Show());
		Engine.RunFrames(100);
		Assert.True(UICamera.Swipe("Frame", 0, new Vector2(300, 0)));
		Assert.True(WaitFor(() => Label("PageLabel").StartsWith("1/") && Label("_nameValueLabel") == lastName), GameStart.Show());
		// That card, a spell, shown after the follower shows none of the follower's texts.
		Assert.True(Label("SpellCardSkill") != null && Label("UnitCardSkill") == null && Label("UnitCardAtkRight") == null && Label("_evolutionButtonLabel") == null, GameStart.Show());
		Tap("ReturnButton");
		BackToMyPage();
	}

	[Fact]
	public void BattleDeckDialogOpensItsCardListTwice()
	{
		ToMyPageMenu(1);
		Tap("ButtonList1.buttons1");
		Tap("Deck_1");
		DialogBase deck = TopDialog();
		Assert.Equal("Card List", Label(deck.gameObject, "_button2Label"));
		// The list hides the dialog; its close shows the dialog again.
		for (int i = 0; i < 2; i++)
		{
			Tap("button2");
			Assert.True(WaitFor(() => Object.FindObjectsOfType<UICardList>().Any(l => l.gameObject.activeInHierarchy)), "the card list opens");
			Tap("_closeButton");
			Assert.Same(deck, TopDialog());
		}
		Tap("button1");
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.ClassSelectionPage));
		BackToMyPage();
	}

	[Fact]
	public void CraftAndDestructChangeRedEther()
	{
		ToMyPageMenu(DECK_MENU);
		Tap("ButtonList4.buttons1");
		Tap("BtnCardCraft");
		for (int i = 0; i < 9 && GameObject.Find("Card_" + WYRM_ALTAR) == null; i++)
		{
			Tap("BtnNextPage");
		}
		Tap("Card_" + WYRM_ALTAR);
		int owned = OwnedCards(WYRM_ALTAR);
		int redEther = RedEther();
		Assert.True(owned > 0);
		// The effects (one red ether trail per rarity level) run without a fault.
		List<string> faults = new List<string>();
		Application.LogCallback onLog = (message, stackTrace, type) =>
		{
			if (type == LogType.Exception)
			{
				faults.Add(message + stackTrace);
			}
		};
		Application.logMessageReceived += onLog;

		// Destruct gives the card's red ether.
		Tap("ButtonSell");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => OwnedCards(WYRM_ALTAR) == owned - 1), "the destructed card is gone");
		Assert.Equal(redEther + 50, RedEther());
		Assert.True(WaitFor(() => Label("_redEtherHaveValueLabel") == (redEther + 50).ToString()));

		// Craft costs it.
		Tap("ButtonBuy");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => OwnedCards(WYRM_ALTAR) == owned), "the crafted card is there");
		Assert.Equal(redEther + 50 - 200, RedEther());
		Assert.True(WaitFor(() => Label("_cardNumLabel") == owned.ToString()));
		Engine.RunFrames(60);
		Application.logMessageReceived -= onLog;
		Assert.Empty(faults);
		Tap("ReturnButton");

		// The craft screen's filters, hidden until opened: the list's own filter narrows its pages, the
		// selection's the cards chosen, each to Grove's cards; each cleared again (the own one's Reset
		// before the selection's was ever opened).
		Tap("BtnSellAll");
		Tap("SelectDestructButton");
		Tap("Card_" + ROADSIDE_SQUIRE);
		Tap("Card_" + BRIAR_ARCHER);
		Assert.Null(GameObject.Find("Clan_1"));
		Tap("OwnFilterButton");
		Tap("Clan_1");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => GameObject.Find("Card_" + ROADSIDE_SQUIRE) == null && GameObject.Find("Card_" + BRIAR_ARCHER) != null));
		Tap("OwnFilterButton");
		Tap("ResetButton");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => GameObject.Find("Card_" + ROADSIDE_SQUIRE) != null));
		Tap("SelectCardFilterButton");
		Tap("Clan_1");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => GameObject.Find("Selected_" + ROADSIDE_SQUIRE) == null && GameObject.Find("Selected_" + BRIAR_ARCHER) != null));
		Tap("SelectCardFilterButton");
		Tap("ResetButton");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => GameObject.Find("Selected_" + ROADSIDE_SQUIRE) != null));
		Tap("Selected_" + ROADSIDE_SQUIRE);
		Tap("Selected_" + BRIAR_ARCHER);
		BackToMyPage();
	}

	[Fact]
	public void CardPacksBoughtWithRupiesTicketsAndCrystalsOpen()
	{
		ToMyPageMenu(SHOP_MENU);
		Tap("ButtonList5.buttons1");
		Tap("InfoCard.buttons0");
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.Gacha && !string.IsNullOrEmpty(Label("m_LabelPackDescription"))));
		Assert.Equal(Wizard.Data.PackInfo.dataList[0].gacha_detail, Label("m_LabelPackDescription"));
		// The pack's rates: its rate page opened in the browser.
		Tap("BtnShowGachaRate");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.Equal(Wizard.Data.SystemText.Get("URL_0010_steam", Wizard.Data.PackInfo.dataList[0].parent_gacha_id.ToString()), Application.OpenedUrls.Last());

		int rupies = Rupies();
		int tickets = Tickets();
		int crystals = Wizard.PlayerStaticData.UserCrystalCount;

		BuyOnePack("m_ButtonPurchaseRupy");
		Assert.Equal(rupies - 100, Rupies());
		Assert.Equal((rupies - 100).ToString(), Label("m_LabelHaveRupy"));

		BuyOnePack("m_ButtonPurchaseTicket");
		Assert.Equal(tickets - 1, Tickets());

		BuyOnePack("m_ButtonPurchaseCrystal");
		Assert.Equal(crystals - 100, Wizard.PlayerStaticData.UserCrystalCount);

		// Three packs opened: the mission that asks for it is achieved, its reward sent to the present box.
		BackToMyPage();
		ToMyPageMenu(0);
		Tap("MissionButton");
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.Mission && !UIManager.GetInstance().IsLocked()));
		Assert.Contains("Open 3 card packs  3/3", GameStart.Show());
		lock (GameServer.SyncRoot)
		{
			JsonData presents = GameServer.State["user_present_list"];
			Assert.Contains(Enumerable.Range(0, presents.Count), i => (string)presents[i]["message"] == "Open 3 card packs");
		}
		BackToMyPage();
	}

	/// <summary>Buys one pack with a purchase button and waits for the opening's result.</summary>
	private static void BuyOnePack(string button)
	{
		int cards = OwnedCards();
		Tap(button);
		Tap("BuyOneButton");
		Assert.True(UICamera.Click(Child(TopDialog().gameObject, "button1")));
		Assert.True(WaitFor(() => GameObject.Find("ResultCard_7") != null), "the opened pack's cards are shown");
		var opened = Wizard.Data.PackOpen.data.pack_list;
		Assert.Equal(8, opened.Count);
		Assert.Equal(cards + 8, OwnedCards());
		string name = Wizard.CardMaster.GetInstance().GetCardParameterFromId(opened[0].card_id).CardName;
		Assert.Equal(name, GameObject.Find("ResultCard_0").GetComponent<UILabel>().text);
		CloseTopDialog();
		Engine.RunFrames(60);
	}

	/// <summary>My page with the given menu open (TestGame.ToMyPage walks the first visit's guide).</summary>
	private static void ToMyPageMenu(int menu)
	{
		for (int i = 0; i < 5 && TopDialog() != null; i++)
		{
			CloseTopDialog();
		}
		TestGame.ToMyPage();
		BackToMyPage();
		if (UIManager.GetInstance()._Footer.CurrentIndex != menu)
		{
			Tap("prefabFooter._underButtons" + menu);
			Assert.True(WaitFor(() => UIManager.GetInstance()._Footer.CurrentIndex == menu && !UIManager.GetInstance().IsLocked()), "my page's menu " + menu + " opens");
			Engine.RunFrames(60);
		}
	}

	private static void BackToMyPage()
	{
		if (TestGame.Scene != UIManager.ViewScene.MyPage)
		{
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
		}
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.MyPage && MyPageUINew.GetInstance() != null && !UIManager.GetInstance().IsLocked()), "the game reaches my page");
		Engine.RunFrames(30);
	}

	private static void OpenDeck1()
	{
		Tap("Deck_1");
		Assert.True(WaitFor(() => TestGame.Scene == UIManager.ViewScene.DeckCardEdit));
		Engine.RunFrames(30);
	}

	/// <summary>
	/// Runs frames (a millisecond apart, so the server's answers keep pace) until the condition
	/// holds, for at most 20 seconds.
	/// </summary>
	private static bool WaitFor(System.Func<bool> condition)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while (!condition() && watch.ElapsedMilliseconds < 20000)
		{
			Engine.Step();
			System.Threading.Thread.Sleep(1);
		}
		return condition();
	}

	/// <summary>The example's "tap NAME", once there is such an object and the screen is not changing.</summary>
	private static void Tap(string name)
	{
		Assert.True(WaitFor(() => GameObject.Find(name) != null && !UIManager.GetInstance().IsLocked()), "there is a " + name + " to tap; " + GameStart.Show());
		TestGame.Tap(name);
	}

	private static DialogBase TopDialog()
	{
		// The one opened last (the newest object) lies on top.
		return Object.FindObjectsOfType<DialogBase>().Where(d => d.gameObject.activeInHierarchy).OrderBy(d => d.GetInstanceID()).LastOrDefault();
	}

	/// <summary>Closes the dialog on top with its close button, when one is open.</summary>
	private static void CloseTopDialog()
	{
		DialogBase dialog = TopDialog();
		if (dialog != null)
		{
			UICamera.Click(Child(dialog.gameObject, "_closeButton"));
			Engine.RunFrames(30);
		}
	}

	private static GameObject Child(GameObject root, string name)
	{
		return root.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
	}

	private static string Label(string name)
	{
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	/// <summary>My page's banner in front, as "show" gives it.</summary>
	private static int BannerInFront()
	{
		return int.Parse(System.Text.RegularExpressions.Regex.Match(GameStart.Show(), "banner in front: ([0-9]+)").Groups[1].Value);
	}

	private static string Label(GameObject root, string name)
	{
		GameObject go = Child(root, name);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	private static List<int> DeckCards(int deckNo)
	{
		lock (GameServer.SyncRoot)
		{
			return DeckCardsOf(GameServer.State["user_deck_list"], deckNo);
		}
	}

	private static List<int> DeckCardsOf(JsonData decks, int deckNo)
	{
		for (int i = 0; i < decks.Count; i++)
		{
			if (GameJson.GetInt(decks[i], "deck_no") == deckNo)
			{
				JsonData cards = decks[i]["card_id_array"];
				return Enumerable.Range(0, cards.Count).Select(j => int.Parse(cards[j].ToString())).ToList();
			}
		}
		return new List<int>();
	}

	/// <summary>Copies of a card the server's user state holds (0: all cards).</summary>
	private static int OwnedCards(int cardId = 0)
	{
		lock (GameServer.SyncRoot)
		{
			return CardsOf(GameServer.State["user_card_list"], cardId);
		}
	}

	private static int CardsOf(JsonData cards, int cardId)
	{
		int sum = 0;
		for (int i = 0; i < cards.Count; i++)
		{
			if (cardId == 0 || GameJson.GetInt(cards[i], "card_id") == cardId)
			{
				sum += GameJson.GetInt(cards[i], "number");
			}
		}
		return sum;
	}

	private static int RedEther()
	{
		lock (GameServer.SyncRoot)
		{
			return GameJson.GetInt(GameServer.State["user_crystal_count"], "red_ether");
		}
	}

	private static int Rupies()
	{
		lock (GameServer.SyncRoot)
		{
			return GameJson.GetInt(GameServer.State["user_crystal_count"], "rupy");
		}
	}

	private static int Tickets()
	{
		lock (GameServer.SyncRoot)
		{
			return TicketsOf(GameServer.State["user_item_list"]);
		}
	}

	private static int TicketsOf(JsonData items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (GameJson.GetInt(items[i], "item_id") == 1)
			{
				return GameJson.GetInt(items[i], "number");
			}
		}
		return 0;
	}
}
