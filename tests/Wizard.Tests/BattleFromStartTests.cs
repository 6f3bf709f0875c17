using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles reached from the start the way the game's buttons reach them, played with the user's
/// touches: a practice battle against the enemy AI from my page to its result and back, the
/// story's first battle, its class's tutorial battle, and a new user's first two tutorial battles
/// with the mouse control a new user has (a game instance of its own, as the network battle tests
/// boot them).
/// </summary>
[Collection("The started game's battles")]
public class BattleFromStartTests
{
	internal const string MOUSE_CONTROL_TOGGLE = "GameMgr/UIManager(Clone)/frontLayer/dialogOriginalClose(Clone)/settingBaseOriginal(Clone)/m_scrollView/MOUSE_CONTROL/_toggle";

	[Fact]
	public void PracticeBattleFromMyPageToItsResult()
	{
		// The quest menu's practice card: the deck, then the opponent's class, to the first turn.
		BattleMgrBase battle = StartPracticeBattle();

		// A follower the play points pay for (the turns end until there is one), dragged up from
		// the hand onto the field.
		for (int i = 0; i < 5 && PlayableFollower(battle) == null; i++)
		{
			EndTurn(battle);
		}
		int handBefore = battle.BattlePlayer.HandCardList.Count;
		BattleCardBase card = PlayableFollower(battle);
		Drag(card.GameObject, null);
		// Its view lands in play through the play queue, and leaves the queue.
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd && Landed(card), 600), "the card lands in play");
		Assert.Contains(card, battle.BattlePlayer.InPlayCards);
		Assert.DoesNotContain(card, battle.BattlePlayer.HandCardList);
		Assert.Equal(handBefore - 1, battle.BattlePlayer.HandCardList.Count);
		Assert.Contains(TestGame.BattleLog(battle), l => l.StartsWith("Player plays " + card));

		// The turn ends; the enemy AI plays its own turn and hands it back.
		int turn = battle.TurnCount;
		EndTurn(battle);
		Assert.True(battle.TurnCount >= turn + 2);
		Assert.Contains(TestGame.BattleLog(battle), l => l.StartsWith("Enemy ends turn"));

		// The follower attacks: the enemy's ward if it has one, else its leader.
		if (battle.BattlePlayer.InPlayCards.Contains(card))
		{
			BattleCardBase target = battle.BattleEnemy.InPlayCards.FirstOrDefault(c => c.IsGuard) ?? battle.BattleEnemy.Class;
			Drag(card.GameObject, target.GameObject);
			Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));
			Assert.Contains(TestGame.BattleLog(battle), l => l.StartsWith("Player: " + card) && l.Contains(" attacks " + target));
		}

		// Once the evolution points allow it (turns end, a follower played in each), a follower in
		// play evolves: a touch opens its detail, whose evolve button evolves it.
		BattleCardBase evolving = null;
		for (int i = 0; i < 8 && evolving == null; i++)
		{
			EndTurn(battle);
			BattleCardBase next = PlayableFollower(battle);
			if (next != null)
			{
				Drag(next.GameObject, null);
				Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd && Landed(next), 600));
			}
			evolving = battle.BattlePlayer.InPlayCards.FirstOrDefault(c => battle.BattlePlayer.CanEvolution(c, false));
		}
		Assert.NotNull(evolving);
		Touch(evolving.GameObject);
		TestGame.Tap("EvolutionButton");
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd && evolving.IsEvolution, 600), "the follower evolves");
		Assert.Contains(TestGame.BattleLog(battle), l => l.StartsWith("Player evolves " + evolving));

		// Retiring from the battle menu ends it; the result reports it and goes home.
		int expBefore = ClassExperience(1);
		TestGame.Tap("BattleMenuBtn");
		TestGame.Tap("button2");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => GameObject.Find("HomeBtnObj.buttons0") != null, 1200), "the result screen offers the way home");
		Assert.Contains("Result: lose", TestGame.BattleLog(battle));
		Assert.True(Engine.RunUntil(() => ClassExperience(1) == expBefore + 50, 600), "the result reported: the class's experience for a loss");
		TestGame.Tap("HomeBtnObj.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.MyPage, 1200), "back to my page");
	}

	[Fact]
	public void StoryTutorialBattleFromTheQuestStart()
	{
		var battle = StartFirstChapterBattle("Class_1");

		// The first chapter's battle is the class's story tutorial, set up by its script.
		Assert.IsType<Wizard.Battle.Tutorial.StoryTutorialElfBattleMgr>(battle);
		Assert.Equal(6, battle.BattleEnemy.Class.Life);
		BattleCardBase follower = battle.BattlePlayer.InPlayCards.Single(c => c.BaseParameter.BaseCardId == 100111010);
		BattleCardBase enemyFollower = battle.BattleEnemy.InPlayCards.Single(c => c.BaseParameter.BaseCardId == 100211010);
		Assert.Equal(TutorialAction.ActionType.EVOLVE, battle.CurrentAction.actionType);

		// The steps: the follower in play evolves (a touch opens its detail, whose evolve button
		// evolves it), then attacks the enemy's; the enemy then plays its scripted turn.
		UseTouchControls();
		Touch(follower.GameObject);
		TestGame.Tap("EvolutionButton");
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd && follower.IsEvolution, 600), "the follower evolves");
		Assert.Contains("Player evolves " + follower + " (3/3)", TestGame.BattleLog(battle));
		Assert.Equal(TutorialAction.ActionType.ATTACK, battle.CurrentAction.actionType);
		Drag(follower.GameObject, enemyFollower.GameObject);
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));
		Assert.Contains(TestGame.BattleLog(battle), l => l.StartsWith("Player: " + follower) && l.Contains(" attacks " + enemyFollower));
		Assert.Equal(TutorialAction.ActionType.PLAY, battle.CurrentAction.actionType);
		EndTurn(battle);
		Assert.Contains(TestGame.BattleLog(battle), l => l.StartsWith("Enemy plays ") && l.Contains("Pike Sergeant"));

		// A retire goes back to the story's chapters (past the loss's hint), the chapter not cleared.
		TestGame.Tap("BattleMenuBtn");
		TestGame.Tap("button2");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => GameObject.Find("HomeBtnObj.buttons0") != null && UIManager.GetInstance().NowOpenDialog != null, 1200), "the result's hint");
		TestGame.Tap("button1");
		TestGame.Tap("HomeBtnObj.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.AreaSelect && !UIManager.GetInstance().IsLocked(), 1200), "back to the chapters");
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(0, StoryChapter(1, 1)["is_finish"].ToInt());
			Assert.Equal(100, GameServer.State["user_tutorial"]["tutorial_step"].ToInt());
		}
	}

	[Fact]
	public void StoryChapterWonOpensTheNextChapter()
	{
		// Another leader's first chapter: its battle is that class's story tutorial.
		var battle = StartFirstChapterBattle("Class_3");
		Assert.IsType<Wizard.Battle.Tutorial.StoryTutorialWitchBattleMgr>(battle);
		UseTouchControls();
		BattleCardBase follower = battle.BattlePlayer.InPlayCards.Single(c => c.IsUnit);
		Touch(follower.GameObject);
		TestGame.Tap("EvolutionButton");
		Drag(follower.GameObject, battle.BattleEnemy.InPlayCards.Single(c => c.IsUnit).GameObject);
		Drag(battle.BattlePlayer.HandCardList.First(c => c.Cost <= battle.BattlePlayer.Pp).GameObject, null);
		EndTurn(battle);

		// The followers attack the enemy's leader until it falls; the result gives the chapter's reward.
		foreach (BattleCardBase attacker in battle.BattlePlayer.InPlayCards.Where(c => c.IsUnit).ToList())
		{
			Drag(attacker.GameObject, battle.BattleEnemy.Class.GameObject);
		}
		Assert.True(Engine.RunUntil(() => TestGame.BattleLog(battle).Contains("Result: win") && UIManager.GetInstance().NowOpenDialog != null, 1200), "the result's reward");
		TestGame.Tap("button1");

		// Its next button: the scenario after the battle, then the class's chapters with the next one open.
		TestGame.Tap("RetryBtnObj.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Scenario, 1200), "the scenario after the battle");
		for (int i = 0; i < 10 && TestGame.Scene == UIManager.ViewScene.Scenario; i++)
		{
			UICamera.Click("m_objColliderBg");
			Engine.RunFrames(60);
		}
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.AreaSelect && GameStart.Show().Contains("The Sealed Library"), 1200), "the next chapter: " + GameStart.Show());
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(1, StoryChapter(3, 1)["is_finish"].ToInt());
			Assert.Equal(0, StoryChapter(3, 2)["is_finish"].ToInt());
			Assert.Equal(100, GameServer.State["user_tutorial"]["tutorial_step"].ToInt());
		}
		TestGame.ToMyPage();
	}

	/// <summary>From my page, a class's first chapter through its prologue and scenario to its battle, at the player's turn.</summary>
	private static Wizard.Battle.Tutorial.TutorialBattleMgrBase StartFirstChapterBattle(string className)
	{
		TestGame.ToMyPage();
		OpenQuestMenu();
		TestGame.Tap("ButtonList1.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.ClassSelectionPage && GameObject.Find(className) != null, 600));
		TestGame.Tap(className);
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.AreaSelect && GameObject.Find("ChapterListObj.buttons0") != null && !UIManager.GetInstance().IsLocked(), 1200), "the class's chapters");
		Engine.RunFrames(300);
		TestGame.Tap("ChapterListObj.buttons0");
		Assert.True(Engine.RunUntil(() => GameObject.Find("button1") != null, 600), "the chapter's start dialog");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Prologue && !UIManager.GetInstance().IsLocked(), 1200), "the prologue");
		Engine.RunFrames(300);
		TestGame.Tap("BgArea");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Scenario, 1200), "the scenario");
		for (int i = 0; i < 30 && TestGame.Scene == UIManager.ViewScene.Scenario; i++)
		{
			if (GameObject.Find("m_objColliderBg") != null)
			{
				TestGame.Tap("m_objColliderBg");
			}
			Engine.RunFrames(30);
		}
		Assert.True(Engine.RunUntil(() => BattleMgrBase.GetIns() is Wizard.Battle.Tutorial.TutorialBattleMgrBase, 1200), "the story tutorial battle");
		var battle = (Wizard.Battle.Tutorial.TutorialBattleMgrBase)BattleMgrBase.GetIns();
		WaitForPlayerTurn(battle);
		return battle;
	}

	/// <summary>A story's chapter in the game server stand-in's user state.</summary>
	private static JsonData StoryChapter(int storyId, int chapterId)
	{
		JsonData chapters = GameServer.State["user_story_list"];
		return Enumerable.Range(0, chapters.Count).Select(i => chapters[i]).Single(c => (int)c["story_id"] == storyId && (int)c["chapter_id"] == chapterId);
	}

	[Fact]
	public void FirstTutorialBattleFromANewUsersStart()
	{
		using (var game = new Wizard.Tests.NetworkBattleTests.Game(GameStart.ViewerIdOf("new tutorial player"), typeof(NewPlayerClient)))
		{
			Assert.True(Wizard.Tests.NetworkBattleTests.Run(() => game.Get<string>("Battle") == "Tutorial1BattleMgr", game), "the first tutorial battle: " + game.Get<string>("Where"));

			// Its steps as the script leads them, then free play until it ends.
			var steps = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 60 && !game.Get<bool>("AtResult"); i++)
			{
				Assert.True(Wizard.Tests.NetworkBattleTests.Run(() => game.Get<bool>("Ready") || game.Get<bool>("AtResult"), game), "the player's turn: " + game.Get<string>("Where"));
				if (game.Get<bool>("Ready"))
				{
					steps.Add(game.Get<string>("Action"));
					game.Do("Act");
				}
			}
			string[] log = game.Get<string[]>("Log");
			Assert.True(game.Get<bool>("AtResult"), "the result: " + string.Join(",", steps) + "\n" + string.Join("\n", log) + "\n" + game.Get<string>("Where"));
			Assert.Equal(new[] { "PLAY", "ATTACK", "PLAY", "ATTACK" }, steps.Where(s => s != "").Take(4));
			Assert.Contains(log, l => l.StartsWith("Player plays Gate Recruit"));
			Assert.Contains(log, l => l.StartsWith("Player: Gate Recruit") && l.Contains(" attacks Moss Fawn"));
			Assert.Contains("Result: win", log);
			Assert.True(Wizard.Tests.NetworkBattleTests.Run(() => game.Get<int>("TutorialStep") == 11, game), "the result moves the user's tutorial on to its second battle: " + game.Get<int>("TutorialStep"));

			// The second, which opens mid-battle with its board set: its steps and free play until it is won.
			Assert.True(Wizard.Tests.NetworkBattleTests.Run(() => game.Get<string>("Battle") == "Tutorial2BattleMgr", game), "the second tutorial battle: " + game.Get<string>("Where"));
			// Its Pike Sergeant shows its numbers on the board, before and after it evolves (the first step).
			Assert.True(Wizard.Tests.NetworkBattleTests.Run(() => game.Get<bool>("Ready"), game), "the player's turn: " + game.Get<string>("Where"));
			Assert.Equal("2/2", game.Get<string>("BoardNumbers"));
			game.Do("Act");
			Assert.True(Wizard.Tests.NetworkBattleTests.Run(() => game.Get<bool>("Ready"), game), "the player's turn: " + game.Get<string>("Where"));
			Assert.Equal("4/4", game.Get<string>("BoardNumbers"));
			for (int i = 0; i < 40 && game.Get<int>("TutorialStep") == 11; i++)
			{
				Assert.True(Wizard.Tests.NetworkBattleTests.Run(() => game.Get<bool>("Ready") || game.Get<int>("TutorialStep") != 11, game), "the player's turn: " + game.Get<string>("Where"));
				if (game.Get<bool>("Ready"))
				{
					game.Do("Act");
				}
			}
			log = game.Get<string[]>("Log");
			Assert.Contains(log, l => l.StartsWith("Player evolves "));
			Assert.Contains(log, l => l.StartsWith("Player plays "));
			Assert.Equal(21, game.Get<int>("TutorialStep"));
		}
	}

	[Fact]
	public void PlayAndEvolutionPointsOnTheBattleScreen()
	{
		BattleMgrBase battle = StartPracticeBattle();
		BattlePlayer player = battle.BattlePlayer;
		GameObject panel = player.BattleView.StatusParentPanel;

		// The turn's play points on both sides' panels, and the turns left before evolving.
		Assert.Equal(player.PpTotal + "/" + player.PpTotal, Points(panel));
		Assert.Equal(battle.BattleEnemy.Pp + "/" + battle.BattleEnemy.PpTotal, Points(battle.BattleEnemy.BattleView.StatusParentPanel));
		Assert.Equal(player.EvolveWaitTurnCount.ToString(), panel.GetComponentsInChildren<UILabel>().Single(l => l.name == "EpLabel").text);

		// A follower played spends its cost; the next turn fills the points again; until one may evolve.
		BattleCardBase evolving = null;
		for (int i = 0; i < 8 && evolving == null; i++)
		{
			BattleCardBase card = PlayableFollower(battle);
			if (card != null)
			{
				int left = player.Pp - card.Cost;
				Drag(card.GameObject, null);
				Assert.True(Engine.RunUntil(() => Points(panel) == left + "/" + player.PpTotal, 600), "the cost spent: " + Points(panel));
			}
			evolving = player.InPlayCards.FirstOrDefault(c => player.CanEvolution(c, false));
			if (evolving == null)
			{
				EndTurn(battle);
				Assert.Equal(player.PpTotal + "/" + player.PpTotal, Points(panel));
			}
		}

		// Evolving spends an evolution point: one icon fewer lit.
		int points = player.EvolCount;
		Assert.Equal(points, LitEvolutionPoints(panel));
		Touch(evolving.GameObject);
		TestGame.Tap("EvolutionButton");
		Assert.True(Engine.RunUntil(() => evolving.IsEvolution && LitEvolutionPoints(panel) == points - 1, 600), "a point spent: " + LitEvolutionPoints(panel));
		RetireToMyPage();
	}

	[Fact]
	public void BattleLogWindowFromTheBattlesButton()
	{
		// The necromancer's default deck: on turn 2 its Wither destroys the enemy's follower.
		BattleMgrBase battle = StartPracticeBattle(false, "DefaultDeck_5", "Class_2", 1);
		EndTurn(battle);
		BattleCardBase withered = battle.BattleEnemy.InPlayCards.Single();
		Drag(battle.BattlePlayer.HandCardList.Single(c => c.BaseParameter.CardName == "Wither").GameObject, null);
		Touch(withered.GameObject);
		for (int i = 0; i < 5 && PlayableFollower(battle) == null; i++)
		{
			EndTurn(battle);
		}
		BattleCardBase card = PlayableFollower(battle);
		Drag(card.GameObject, null);
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));

		// The battle's log button opens the window over the board: the turns and the card played.
		TestGame.Tap("BattleLogBtn(Clone)");
		Assert.True(Wizard.Battle.UI.BattleLogManager.GetInstance().IsOpen);
		Assert.False(battle.BattlePlayer.PlayerBattleView.IsTouchable());
		var entries = Object.FindObjectOfType<Wizard.Battle.UI.BattleLogWindow>()._logGrid.GetComponentsInChildren<UILabel>().Select(l => l.text).ToList();
		Assert.Contains(Wizard.Battle.UI.BattleLogUtility.BuildTextTurn(true), entries);
		Assert.Contains(Wizard.Battle.UI.BattleLogUtility.BuildTextPlay(card), entries);
		// The withered follower is listed destroyed once.
		Assert.Single(Object.FindObjectsOfType<Wizard.Battle.UI.BattleLogItem>(), i => i.GetCard() == withered && i.GetLogType() == Wizard.Battle.UI.LogType.Destroy);

		// Its close button goes back to the board, the log button with it.
		TestGame.Tap("_closeButton");
		Assert.False(Wizard.Battle.UI.BattleLogManager.GetInstance().IsOpen);
		Assert.True(battle.BattlePlayer.PlayerBattleView.IsTouchable());
		Assert.NotNull(GameObject.Find("BattleLogBtn(Clone)"));
		RetireToMyPage();
	}

	[Fact]
	public void CardExchangedInTheMulliganIsPlayed()
	{
		// The first opening card goes back in the mulligan; the card drawn in its place is played
		// once the play points pay for it.
		BattleMgrBase battle = StartPracticeBattle(true);
		BattleCardBase card = battle.BattlePlayer.HandCardList[0];
		for (int i = 0; i < 8 && card.Cost > battle.BattlePlayer.Pp; i++)
		{
			EndTurn(battle);
		}
		Drag(card.GameObject, null);
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd && Landed(card), 600), "the card lands in play");
		Assert.Contains(TestGame.BattleLog(battle), l => l.StartsWith("Player plays " + card));
		RetireToMyPage();
	}

	[Fact]
	public void TurnEndAsksWhileACardCanBePlayed()
	{
		// "Confirm Turn End" is on at first: End Turn asks while a hand card can be played; Cancel keeps the turn.
		BattleMgrBase battle = StartPracticeBattle();
		for (int i = 0; i < 5 && PlayableFollower(battle) == null; i++)
		{
			EndTurn(battle);
		}
		int turn = battle.TurnCount;
		TestGame.Tap("TurnEndBtn");
		Assert.Contains(Wizard.Data.SystemText.Get("Battle_0110"), UIManager.GetInstance().NowOpenDialog.Describe());
		TestGame.Tap("button2");
		Assert.Null(UIManager.GetInstance().NowOpenDialog);
		// The keyboard's Enter on the turn end slot (right of the last hand card) asks alike.
		battle._isKeyboardEnable = true;
		foreach (KeyCode key in new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Return })
		{
			Input.PressKey(key);
			Engine.RunFrames(30);
		}
		Assert.NotNull(UIManager.GetInstance().NowOpenDialog);
		TestGame.Tap("button2");
		Assert.Equal(turn, battle.TurnCount);
		RetireToMyPage();
	}

	/// <summary>A practice battle from my page (the first deck against the second class, or the deck and class named) at the player's first turn, with touch controls; the first opening card given back in the mulligan if asked.</summary>
	private static BattleMgrBase StartPracticeBattle(bool returnFirst = false, string deck = "Deck_1", string enemyClass = "Class_2", int seed = 0)
	{
		TestGame.ToMyPage();
		OpenQuestMenu();
		TestGame.Tap("ButtonList1.buttons1");
		Assert.True(Engine.RunUntil(() => GameObject.Find(deck) != null, 600), "the deck list opens");
		TestGame.Tap(deck);
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.ClassSelectionPage && GameObject.Find(enemyClass) != null, 600));
		// The battle's deal comes from the engine's random numbers: the same deal each run.
		UnityEngine.Random.InitState(seed);
		TestGame.Tap(enemyClass);
		Assert.True(Engine.RunUntil(() => BattleMgrBase.GetIns() != null && BattleMgrBase.GetIns().BattlePlayer.HandCardList.Count == 3
			&& BattleMgrBase.GetIns().VfxMgr.IsEnd && GameObject.Find("DecideButton") != null, 1200), "the battle opens on the mulligan");
		BattleMgrBase battle = BattleMgrBase.GetIns();
		if (returnFirst)
		{
			Drag(battle.BattlePlayer.HandCardList[0].GameObject, null);
		}
		TestGame.Tap("DecideButton");
		WaitForPlayerTurn(battle);
		UseTouchControls();
		return battle;
	}

	/// <summary>Retires from the battle menu; the result goes home.</summary>
	private static void RetireToMyPage()
	{
		TestGame.Tap("BattleMenuBtn");
		TestGame.Tap("button2");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => GameObject.Find("HomeBtnObj.buttons0") != null, 1200), "the result screen");
		Engine.RunFrames(600);
		TestGame.Tap("HomeBtnObj.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.MyPage, 1200), "back to my page");
	}

	/// <summary>A status panel's play points as shown: "left/max".</summary>
	private static string Points(GameObject panel)
	{
		UILabel[] labels = panel.GetComponentsInChildren<UILabel>();
		return labels.Single(l => l.name == "PPLabel").text + "/" + labels.Single(l => l.name == "PPMaxLabel").text;
	}

	/// <summary>A status panel's lit evolution point icons.</summary>
	private static int LitEvolutionPoints(GameObject panel)
	{
		return panel.GetComponentsInChildren<UISprite>().Count(s => s.name.StartsWith("EpList") && s.spriteName == "battle_icon_evo_on_mini");
	}

	/// <summary>A played card's view is shown in play and no longer waits in the play queue.</summary>
	private static bool Landed(BattleCardBase card)
	{
		var view = card.BattleCardView;
		return view.GameObject.activeSelf && !view.isCardQueuedToBePlayed && card.SelfBattlePlayer.BattleView.InPlayView.CardViewList.Contains(view);
	}

	internal static BattleCardBase PlayableFollower(BattleMgrBase battle)
	{
		return battle.BattlePlayer.HandCardList.Where(c => c.IsUnit && c.Cost <= battle.BattlePlayer.Pp).OrderBy(c => c.Cost).FirstOrDefault();
	}

	/// <summary>The touch controls, as the battle menu's settings set them.</summary>
	internal static void UseTouchControls()
	{
		if (!BattleMgrBase.UseMouseControl)
		{
			return;
		}
		TestGame.Tap("BattleMenuBtn");
		TestGame.Tap("button1");
		TestGame.Tap(MOUSE_CONTROL_TOGGLE);
		TestGame.Tap("_closeButton");
		TestGame.Tap("_closeButton");
		Assert.False(BattleMgrBase.UseMouseControl);
	}

	/// <summary>My page's quest menu (TestGame.ToMyPage has walked my page's first guide, so its practice card is usable).</summary>
	private static void OpenQuestMenu()
	{
		TestGame.Tap("prefabFooter._underButtons1");
		Engine.RunFrames(100);
	}

	/// <summary>The turn end button (confirming when the game asks), then the enemy's turn, back to the player's.</summary>
	private static void EndTurn(BattleMgrBase battle)
	{
		int turn = battle.TurnCount;
		// The button waits while a touch is still being handled.
		Engine.RunUntil(() => !battle.TouchControl.IsPerformingAction(), 300);
		TestGame.Tap("TurnEndBtn");
		if (UIManager.GetInstance().NowOpenDialog != null)
		{
			TestGame.Tap("button1");
		}
		Assert.True(Engine.RunUntil(() => battle.TurnCount > turn, 600), "the turn ends");
		WaitForPlayerTurn(battle);
	}

	private static void WaitForPlayerTurn(BattleMgrBase battle)
	{
		Assert.True(Engine.RunUntil(() => battle.BattlePlayer.IsSelfTurn && battle.VfxMgr.IsEnd && battle.TouchControl.GetState() == OldTouchControl.STATE.WAIT, 3000), "the player's turn");
		Engine.RunFrames(30);
	}

	/// <summary>The start's "touch": press on an object and let go.</summary>
	private static void Touch(GameObject target)
	{
		Physics.PointerOver(target);
		Input.SetMousePosition(new Vector2(960f, 400f));
		Input.HoldKey(KeyCode.Mouse0, true);
		Engine.RunFrames(5);
		Input.HoldKey(KeyCode.Mouse0, false);
		Engine.RunFrames(2);
		Physics.PointerOver(null);
		Engine.RunFrames(30);
	}

	/// <summary>The start's "drag": press on an object, move up over another (or none), let go.</summary>
	internal static void Drag(GameObject from, GameObject to)
	{
		Physics.PointerOver(from);
		Input.SetMousePosition(new Vector2(960f, 400f));
		Input.HoldKey(KeyCode.Mouse0, true);
		Engine.RunFrames(5);
		Physics.PointerOver(to);
		Input.SetMousePosition(new Vector2(960f, 700f));
		Engine.RunFrames(5);
		Input.HoldKey(KeyCode.Mouse0, false);
		Engine.RunFrames(2);
		Physics.PointerOver(null);
		Engine.RunFrames(30);
	}

	/// <summary>The class's experience in the game server stand-in's user state.</summary>
	private static int ClassExperience(int classId)
	{
		JsonData classes = GameServer.State["user_class_list"];
		for (int i = 0; i < classes.Count; i++)
		{
			if ((int)classes[i]["class_id"] == classId)
			{
				return (int)classes[i]["exp"];
			}
		}
		return 0;
	}

	[Fact]
	public void GraveyardCountShownAfterADestroy()
	{
		// Followers are played and turns ended until one is destroyed; its side's panel counts its graveyard,
		// and the board no longer shows the card's labels.
		BattleMgrBase battle = StartPracticeBattle(false, "DefaultDeck_3", "Class_5", 23);
		System.Func<string> destroyed = () => TestGame.BattleLog(battle).FirstOrDefault(l => l.EndsWith(" is destroyed"));
		PlayTurnsUntil(battle, () => destroyed() != null);
		BattlePlayerBase side = destroyed().StartsWith("Player") ? (BattlePlayerBase)battle.BattlePlayer : battle.BattleEnemy;
		Assert.Equal(side.CemeteryList.Count.ToString(), side.BattleView.StatusParentPanel.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "GraveLabel").text);
		BattleCardBase dead = side.CemeteryList.Single(c => destroyed().EndsWith(": " + c + " is destroyed"));
		Assert.Empty(dead.GameObject.GetComponentsInChildren<UILabel>().Intersect(UIManager.GetInstance().GetUiBaseOfCurrentScene().GetComponentsInChildren<UILabel>()));

		// The witch's Archmage of Spires destroys several enemy followers at once: the enemy's panel counts them all.
		PlayTurnsUntil(battle, () => TestGame.BattleLog(battle).Any(l => l.StartsWith("Player plays Archmage of Spires")));
		Assert.True(TestGame.BattleLog(battle).SkipWhile(l => !l.StartsWith("Player plays Archmage")).TakeWhile(l => !l.StartsWith("Player ends turn")).Count(l => l.StartsWith("Enemy: ") && l.EndsWith(" is destroyed")) >= 3);
		UILabel grave = battle.BattleEnemy.BattleView.StatusParentPanel.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "GraveLabel");
		Assert.True(Engine.RunUntil(() => grave.text == battle.BattleEnemy.CemeteryList.Count.ToString(), 600), grave.text + " shown for " + battle.BattleEnemy.CemeteryList.Count);
		RetireToMyPage();
	}

	[Fact]
	public void CardSummonedOntoAFullFieldLeavesTheBoard()
	{
		// The witch's default deck against the fifth class, played until a token is summoned onto the enemy's
		// full field: the rules put it out of play, and the battle screen no longer shows it.
		BattleMgrBase battle = StartPracticeBattle(false, "DefaultDeck_3", "Class_5", 23);
		PlayTurnsUntil(battle, () => battle.BattleEnemy.BanishList.Any());
		BattleCardBase overflow = battle.BattleEnemy.BanishList.Single();
		Assert.Contains(TestGame.BattleLog(battle), l => l == "Enemy: no room in play for " + overflow + "; it is banished");
		Assert.Empty(overflow.GameObject.GetComponentsInChildren<UILabel>().Intersect(UIManager.GetInstance().GetUiBaseOfCurrentScene().GetComponentsInChildren<UILabel>()));
		RetireToMyPage();
	}

	/// <summary>The player's turns: the dearest follower the play points pay for (none that asks for a target), again while they pay, then the turn's end; until the condition holds.</summary>
	private static void PlayTurnsUntil(BattleMgrBase battle, System.Func<bool> done)
	{
		for (int i = 0; i < 12 && !done(); i++)
		{
			BattleCardBase card;
			while ((card = battle.BattlePlayer.HandCardList.Where(c => c.IsUnit && c.Cost <= battle.BattlePlayer.Pp && !c.Skills.Any(s => s.IsUserSelectType)).OrderByDescending(c => c.Cost).FirstOrDefault()) != null)
			{
				Drag(card.GameObject, null);
				Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd && !battle.BattlePlayer.HandCardList.Contains(card), 600), "the card is played");
			}
			Engine.RunFrames(60);
			if (!done())
			{
				EndTurn(battle);
			}
		}
		Assert.True(done(), string.Join("\n", TestGame.BattleLog(battle)));
	}
}

/// <summary>
/// A new player's game instance (runs inside its own load context): from the title the game
/// takes the user through the prologue and the tutorial's chapters into its battles, with the
/// user's taps on the way; what the test reads back.
/// </summary>
public sealed class NewPlayerClient
{
	private readonly Wizard.Tests.GameClient _client;
	private int _frames;
	private int _nextTap;

	public NewPlayerClient(int viewerId)
	{
		_client = new Wizard.Tests.GameClient(viewerId, 1);
	}

	public void Boot()
	{
		_client.Boot();
	}

	/// <summary>One frame; the prologue and the scenario's pages tapped on, the tutorial's chapter chosen.</summary>
	public void Step()
	{
		_client.Step();
		_frames++;
		if (_frames < _nextTap || UIManager.GetInstance() == null || UIManager.GetInstance().IsLocked())
		{
			return;
		}
		_nextTap = _frames + 30;
		switch (UIManager.GetInstance().GetCurrentScene())
		{
		case UIManager.ViewScene.Prologue:
			UICamera.Click("BgArea");
			break;
		case UIManager.ViewScene.AreaSelect:
			// The tutorial's chapter (the second after the first battle), then its summary's start button.
			if (!UICamera.Click("button1"))
			{
				UICamera.Click("ChapterListObj.buttons0", TutorialStep == 11 ? 2 : 0);
			}
			break;
		case UIManager.ViewScene.Scenario:
			// Its pages; at its end the first battle's settings, confirmed.
			if (UIManager.GetInstance().NowOpenDialog != null)
			{
				UICamera.Click("button1");
			}
			else
			{
				UICamera.Click("m_objColliderBg");
			}
			break;
		}
	}

	public void Quit()
	{
		_client.Quit();
	}

	private static Wizard.Battle.Tutorial.TutorialBattleMgrBase Tutorial
	{
		get { return BattleMgrBase.GetIns() as Wizard.Battle.Tutorial.TutorialBattleMgrBase; }
	}

	/// <summary>The player's turn waits for a touch.</summary>
	public bool Ready
	{
		get
		{
			var battle = Tutorial;
			return battle != null && battle.m_SBattleLoad != null && battle.m_SBattleLoad.isLoadEnd && !battle.IsBattleEndDecided
				&& battle.BattlePlayer.IsSelfTurn && battle.VfxMgr.IsEnd && battle.TouchControl.GetState() == OldTouchControl.STATE.WAIT;
		}
	}

	/// <summary>The script's step now ("" once the steps are done).</summary>
	public string Action
	{
		get { return Tutorial == null || Tutorial.CurrentAction == null ? "" : Tutorial.CurrentAction.actionType.ToString(); }
	}

	/// <summary>
	/// One touch of the player: the script's step (play, attack, evolve) on the cards it names;
	/// once the turn's steps are done a follower the play points pay for (the field not full), an
	/// attack on the enemy's leader, else the turn's end.
	/// </summary>
	public void Act()
	{
		var battle = Tutorial;
		TutorialAction action = battle.CurrentAction;
		BattlePlayerBase player = battle.BattlePlayer;
		BattleCardBase card;
		if (action != null && action.actionType == TutorialAction.ActionType.PLAY)
		{
			Drag(player.HandCardList.First(c => c.BaseParameter.BaseCardId == action.targetCardID1).GameObject, null);
		}
		else if (action != null && action.actionType == TutorialAction.ActionType.ATTACK)
		{
			BattleCardBase target = action.targetCardID2 == 0 ? battle.BattleEnemy.Class : battle.BattleEnemy.InPlayCards.First(c => c.BaseParameter.BaseCardId == action.targetCardID2);
			Drag(player.InPlayCards.First(c => c.BaseParameter.BaseCardId == action.targetCardID1).GameObject, target.GameObject);
		}
		else if (action != null && action.actionType == TutorialAction.ActionType.EVOLVE)
		{
			// A right click opens its details (the settings' Card Details button at first), whose button evolves it.
			Drag(player.InPlayCards.First(c => c.BaseParameter.BaseCardId == action.targetCardID1).GameObject, null, false, KeyCode.Mouse1);
			UICamera.Click("EvolutionButton");
		}
		else if (player.InPlayCards.Count < 5 && (card = player.HandCardList.FirstOrDefault(c => c.IsUnit && c.Cost <= player.Pp)) != null)
		{
			Drag(card.GameObject, null);
		}
		else if ((card = player.InPlayCards.FirstOrDefault(c => c.Attackable && (!c.IsCantAttackClass || battle.BattleEnemy.InPlayCards.Count > 0))) != null)
		{
			// A ward first, else the leader (a follower that may not reach it attacks a follower).
			BattleCardBase target = battle.BattleEnemy.InPlayCards.FirstOrDefault(c => c.IsGuard)
				?? (card.IsCantAttackClass ? battle.BattleEnemy.InPlayCards.First() : battle.BattleEnemy.Class);
			Drag(card.GameObject, target.GameObject);
		}
		else
		{
			UICamera.Click("TurnEndBtn");
			Engine.RunFrames(30);
			if (UIManager.GetInstance().NowOpenDialog != null)
			{
				UICamera.Click("button1");
			}
		}
		Engine.RunFrames(30);
	}

	/// <summary>The attack and life that the player's first follower in play shows on the board.</summary>
	public string BoardNumbers
	{
		get
		{
			CardTemplate template = Tutorial.BattlePlayer.InPlayCards.First().BattleCardView.CardTemplate;
			return template.AtkLabelTemp.gameObject.activeInHierarchy ? template.AtkLabelTemp.text + "/" + template.LifeLabelTemp.text : "";
		}
	}

	/// <summary>The battle's log lines.</summary>
	public string[] Log
	{
		get { return BattleMgrBase.GetIns() == null ? new string[0] : TestGame.BattleLog(BattleMgrBase.GetIns()); }
	}

	/// <summary>The result screen has been shown.</summary>
	public bool AtResult
	{
		get { return _client.AtResult; }
	}

	/// <summary>The user's tutorial step as the application server keeps it.</summary>
	public int TutorialStep
	{
		get
		{
			lock (GameServer.SyncRoot)
			{
				return GameJson.GetInt(GameJson.Child(GameServer.State, "user_tutorial"), "tutorial_step");
			}
		}
	}

	/// <summary>The start's "drag" (or without the move its "touch", "rclick"): rest on an object, press, move up over another (or none), let go.</summary>
	private static void Drag(GameObject from, GameObject to, bool move = true, KeyCode button = KeyCode.Mouse0)
	{
		Physics.PointerOver(from);
		Input.SetMousePosition(new Vector2(960f, 400f));
		Engine.RunFrames(30);
		Input.HoldKey(button, true);
		Engine.RunFrames(5);
		if (move)
		{
			Input.SetMousePosition(new Vector2(960f, 430f));
			Engine.RunFrames(2);
			Physics.PointerOver(to);
			Input.SetMousePosition(new Vector2(960f, 700f));
			Engine.RunFrames(5);
		}
		Input.HoldKey(button, false);
		Engine.RunFrames(2);
		Physics.PointerOver(null);
		Engine.RunFrames(30);
	}

	public string Where
	{
		get { return _client.Where; }
	}

	public string Battle
	{
		get { return BattleMgrBase.GetIns() == null ? "" : BattleMgrBase.GetIns().GetType().Name; }
	}
}
