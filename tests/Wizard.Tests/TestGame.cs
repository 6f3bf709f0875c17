using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game and its engine stand-in are one per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started once per test run as the example starts it (GameStart.Boot), and the user's
/// input lines of the example (tap, wait) for the tests that walk through its screens.
/// </summary>
public static class TestGame
{
	private static bool s_booted;

	/// <summary>The screen the game shows now.</summary>
	public static UIManager.ViewScene Scene
	{
		get { return UIManager.GetInstance() != null ? UIManager.GetInstance().GetCurrentScene() : UIManager.ViewScene.None; }
	}

	/// <summary>Boots the game once, to its title screen, with the engine's data (prefs) in a new folder of this test run's own; later calls leave it where it is.</summary>
	public static void Boot()
	{
		if (!s_booted)
		{
			s_booted = true;
			var process = System.Diagnostics.Process.GetCurrentProcess();
			Application.DataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "wizard-engine-" + process.Id + "-" + process.StartTime.Ticks);
			GameStart.Boot();
			Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<TitleUI>() != null, 3000), "the game reaches its title");
			Engine.RunFrames(60);
		}
	}

	/// <summary>
	/// From the title (booting there first) or any screen, to my page; its first guide walked when
	/// it shows, as the walks do: the tips and their dialog closed, the story opened once.
	/// </summary>
	public static void ToMyPage()
	{
		Boot();
		if (Scene == UIManager.ViewScene.Title)
		{
			Tap("BtnTouchStart");
			Tap("button2");
			Engine.RunUntil(() => Scene == UIManager.ViewScene.LoginBonus || Scene == UIManager.ViewScene.MyPage, 3000);
		}
		if (Scene != UIManager.ViewScene.MyPage)
		{
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
		}
		Assert.True(Engine.RunUntil(() => Scene == UIManager.ViewScene.MyPage && !UIManager.GetInstance().IsLocked(), 3000), "the game reaches my page");
		if (Wizard.FirstTips.IsFirstTipsOpen(Wizard.FirstTips.TipsType.MyPage))
		{
			Assert.True(Engine.RunUntil(() => GameObject.Find("FirstTipsPrefab(Clone)") != null, 1200), "my page shows its tips");
			Tap("FirstTipsPrefab(Clone)");
			Engine.RunFrames(60);
			Tap("button1");
			Tap("prefabFooter._underButtons1");
			Engine.RunFrames(100);
			Tap("ButtonList1.buttons0");
			Assert.True(Engine.RunUntil(() => Scene == UIManager.ViewScene.ClassSelectionPage && !UIManager.GetInstance().IsLocked(), 1200), "the guide leads to the story");
			ToMyPage();
		}
	}

	/// <summary>The example's "tap NAME": the engine's click on the first active object of that name, then a few frames.</summary>
	public static void Tap(string name)
	{
		Assert.True(UICamera.Click(name), "there is a " + name + " to tap");
		Engine.RunFrames(30);
	}

	private static readonly List<KeyValuePair<BattleMgrBase, string>> s_battleLog = new List<KeyValuePair<BattleMgrBase, string>>();

	/// <summary>The lines a battle printed to the log ("[Battle] ..."), as the program shows them.</summary>
	public static string[] BattleLog(BattleMgrBase battle)
	{
		lock (s_battleLog)
		{
			return s_battleLog.Where(l => l.Key == battle).Select(l => l.Value).ToArray();
		}
	}

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void ListenToTheBattleLog()
	{
		Application.logMessageReceived += (text, stackTrace, type) =>
		{
			if (text.StartsWith("[Battle] "))
			{
				lock (s_battleLog)
				{
					s_battleLog.Add(new KeyValuePair<BattleMgrBase, string>(BattleMgrBase.GetIns(), text.Substring("[Battle] ".Length)));
				}
			}
		};
	}
}
