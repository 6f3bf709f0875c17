using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles reached from the start the way the game's buttons reach them, played with the user's
/// touches: a practice battle against the enemy AI from my page to its result and back, and a
/// tutorial battle.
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

		// The touch controls, as the battle menu's settings set them.
		TestGame.Tap("BattleMenuBtn");
		TestGame.Tap("button1");
		TestGame.Tap(MOUSE_CONTROL_TOGGLE);
		TestGame.Tap("_closeButton");
		TestGame.Tap("_closeButton");
		Assert.False(BattleMgrBase.UseMouseControl);

		// A follower the play points pay for, dragged up from the hand onto the field.
		BattleCardBase card = battle.BattlePlayer.HandCardList.Where(c => c.IsUnit && c.Cost <= battle.BattlePlayer.Pp).OrderBy(c => c.Cost).First();
		Drag(card.GameObject, null);
		Assert.True(Engine.RunUntil(() => battle.VfxMgr.IsEnd, 600));
		Assert.Contains(card, battle.BattlePlayer.InPlayCards);
		Assert.DoesNotContain(card, battle.BattlePlayer.HandCardList);
		Assert.Equal(handBefore - 1, battle.BattlePlayer.HandCardList.Count);
		Assert.Contains(battle.LogLines, l => l.StartsWith("Player plays " + card));

		// The turn ends; the enemy AI plays its own turn and hands it back.
		int turn = battle.TurnCount;
		TestGame.Tap("TurnEndBtn");
		WaitForPlayerTurn(battle);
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

		// Retiring from the battle menu ends it; the result reports it and goes home.
		int expBefore = ClassExperience(1);
		TestGame.Tap("BattleMenuBtn");
		TestGame.Tap("button2");
		TestGame.Tap("button1");
		Assert.True(Engine.RunUntil(() => GameObject.Find("HomeBtnObj.buttons0") != null, 1200), "the result screen offers the way home");
		Assert.Contains("Result: lose", battle.LogLines);
		Assert.Equal(expBefore + 50, ClassExperience(1));
		TestGame.Tap("HomeBtnObj.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.MyPage, 1200), "back to my page");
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

	private static void WaitForPlayerTurn(BattleMgrBase battle)
	{
		Assert.True(Engine.RunUntil(() => battle.BattlePlayer.IsSelfTurn && battle.VfxMgr.IsEnd && battle.TouchControl.GetState() == OldTouchControl.STATE.WAIT, 3000), "the player's turn");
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
