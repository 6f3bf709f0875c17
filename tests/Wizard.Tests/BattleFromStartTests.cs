using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles reached from the start the way the game's buttons reach them, played with the user's
/// touches: a practice battle against the enemy AI from my page to its result and back, and the
/// story's first battle, its class's tutorial battle.
/// </summary>
[Collection("The started game's battles")]
public class BattleFromStartTests
{
	private const string MOUSE_CONTROL_TOGGLE = "GameMgr/UIManager(Clone)/frontLayer/dialogOriginalClose(Clone)/InsideObject/settingBaseOriginal(Clone)/m_scrollView/MOUSE_CONTROL/_toggle";

	[Fact]
	public void PracticeBattleFromMyPageToItsResult()
	{
		TestGame.ToMyPage();
		OpenQuestMenu();

		// The quest menu's practice card: the deck, then the opponent's class.
		TestGame.Tap("ButtonList1.buttons1");
		Assert.True(Engine.RunUntil(() => GameObject.Find("Deck_1") != null, 600), "the deck list opens");
		TestGame.Tap("Deck_1");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.ClassSelectionPage && GameObject.Find("Class_2") != null, 600), "the opponent's class is chosen next");
		TestGame.Tap("Class_2");
		Assert.True(Engine.RunUntil(() => BattleMgrBase.GetIns() != null && BattleMgrBase.GetIns().BattlePlayer.HandCardList.Count == 3
			&& BattleMgrBase.GetIns().VfxMgr.IsEnd && GameObject.Find("DecideButton") != null, 1200), "the battle opens on the mulligan");
		BattleMgrBase battle = BattleMgrBase.GetIns();
		Assert.Equal(3, battle.BattlePlayer.HandCardList.Count);

		TestGame.Tap("DecideButton");
		WaitForPlayerTurn(battle);
		int handBefore = battle.BattlePlayer.HandCardList.Count;

		UseTouchControls();

		// A follower the play points pay for (the turns end until there is one), dragged up from
		// the hand onto the field.
		for (int i = 0; i < 5 && PlayableFollower(battle) == null; i++)
		{
			EndTurn(battle);
		}
		handBefore = battle.BattlePlayer.HandCardList.Count;
		BattleCardBase card = PlayableFollower(battle);
		Drag(card.GameObject, null);
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));
		Assert.Contains(card, battle.BattlePlayer.InPlayCards);
		Assert.DoesNotContain(card, battle.BattlePlayer.HandCardList);
		Assert.Equal(handBefore - 1, battle.BattlePlayer.HandCardList.Count);
		Assert.Contains(battle.LogLines, l => l.StartsWith("Player plays " + card));

		// The turn ends; the enemy AI plays its own turn and hands it back.
		int turn = battle.TurnCount;
		EndTurn(battle);
		Assert.True(battle.TurnCount >= turn + 2);
		Assert.Contains(battle.LogLines, l => l.StartsWith("Enemy ends turn"));

		// The follower attacks: the enemy's ward if it has one, else its leader.
		if (battle.BattlePlayer.InPlayCards.Contains(card))
		{
			BattleCardBase target = battle.BattleEnemy.InPlayCards.FirstOrDefault(c => c.IsGuard) ?? battle.BattleEnemy.Class;
			Drag(card.GameObject, target.GameObject);
			Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));
			Assert.Contains(battle.LogLines, l => l.StartsWith("Player: " + card) && l.Contains(" attacks " + target));
		}

		// Once the evolution points allow it (turns end, a follower played in each), a follower in
		// play evolves: a touch opens its detail, whose evolve button evolves it.
		BattleCardBase evolving = null;
		for (int i = 0; i < 8 && evolving == null; i++)
		{
			EndTurn(battle);
			if (PlayableFollower(battle) != null)
			{
				Drag(PlayableFollower(battle).GameObject, null);
				Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));
			}
			evolving = battle.BattlePlayer.InPlayCards.FirstOrDefault(c => battle.BattlePlayer.CanEvolution(c, false));
		}
		Assert.NotNull(evolving);
		Touch(evolving.GameObject);
		TestGame.Tap("EvolutionButton");
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd && evolving.IsEvolution, 600), "the follower evolves");
		Assert.Contains(battle.LogLines, l => l.StartsWith("Player evolves " + evolving));

		// Retiring from the battle menu ends it; the result reports it and goes home.
		int expBefore = ClassExperience(1);
		TestGame.Tap("BattleMenuBtn");
		TestGame.Tap("button2");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => GameObject.Find("HomeBtnObj.buttons0") != null, 1200), "the result screen offers the way home");
		Assert.Contains("Result: lose", battle.LogLines);
		Assert.True(Engine.RunUntil(() => ClassExperience(1) == expBefore + 50, 600), "the result reported: the class's experience for a loss");
		TestGame.Tap("HomeBtnObj.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.MyPage, 1200), "back to my page");
	}

	[Fact]
	public void StoryTutorialBattleFromTheQuestStart()
	{
		TestGame.ToMyPage();
		OpenQuestMenu();

		// The story: the class, its first chapter, the prologue and the scenario before the battle.
		TestGame.Tap("ButtonList1.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.ClassSelectionPage && GameObject.Find("Class_1") != null, 600));
		TestGame.Tap("Class_1");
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

		// The first chapter's battle is the class's story tutorial, set up by its script.
		Assert.True(Engine.RunUntil(() => BattleMgrBase.GetIns() is Wizard.Battle.Tutorial.StoryTutorialElfBattleMgr, 1200), "the story tutorial battle");
		var battle = (Wizard.Battle.Tutorial.TutorialBattleMgrBase)BattleMgrBase.GetIns();
		WaitForPlayerTurn(battle);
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
		Assert.Contains("Player evolves " + follower + " (3/3)", battle.LogLines);
		Assert.Equal(TutorialAction.ActionType.ATTACK, battle.CurrentAction.actionType);
		Drag(follower.GameObject, enemyFollower.GameObject);
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));
		Assert.Contains(battle.LogLines, l => l.StartsWith("Player: " + follower) && l.Contains(" attacks " + enemyFollower));
		Assert.Equal(TutorialAction.ActionType.PLAY, battle.CurrentAction.actionType);
		EndTurn(battle);
		Assert.Contains(battle.LogLines, l => l.StartsWith("Enemy plays ") && l.Contains("Pike Sergeant"));
	}

	private static BattleCardBase PlayableFollower(BattleMgrBase battle)
	{
		return battle.BattlePlayer.HandCardList.Where(c => c.IsUnit && c.Cost <= battle.BattlePlayer.Pp).OrderBy(c => c.Cost).FirstOrDefault();
	}

	/// <summary>The touch controls, as the battle menu's settings set them.</summary>
	private static void UseTouchControls()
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

	/// <summary>
	/// My page's quest menu with its practice card usable: during my page's first guide (its tips,
	/// then the story card first) the story is opened once and the footer brings my page back.
	/// </summary>
	private static void OpenQuestMenu()
	{
		Engine.RunUntil(() => GameObject.Find("FirstTipsPrefab(Clone)") != null, 120);
		if (GameObject.Find("FirstTipsPrefab(Clone)") != null)
		{
			TestGame.Tap("FirstTipsPrefab(Clone)");
			Engine.RunFrames(60);
		}
		TestGame.Tap("prefabFooter._underButtons1");
		Engine.RunFrames(100);
		if (!GameObject.Find("ButtonList1.buttons1").GetComponent<UIButton>().isEnabled)
		{
			TestGame.Tap("ButtonList1.buttons0");
			Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.ClassSelectionPage && !UIManager.GetInstance().IsLocked(), 600));
			TestGame.Tap("prefabFooter._underButtons1");
			Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.MyPage && !UIManager.GetInstance().IsLocked(), 600));
			Engine.RunFrames(100);
		}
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
	private static void Drag(GameObject from, GameObject to)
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
}
