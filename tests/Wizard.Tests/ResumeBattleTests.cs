using System.IO;
using LitJson;
using Xunit;
using Game = Wizard.Tests.NetworkBattleTests.Game;

/// <summary>A battle cut off by the program's end, resumed on the named player's next start.</summary>
public class ResumeBattleTests
{
	/// <summary>The resumed practice battle rebuilds its board and goes on to the player's next turn; retired, it gives its deck's class a loss's experience.</summary>
	[Fact]
	public void PracticeBattleCutOffIsResumedToItsNextTurn()
	{
		string folder = Path.Combine(Path.GetTempPath(), "wizard-player-resumer");
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		using (new Game(0, typeof(CutOff)))
		{
		}
		using (var again = new Game(0, typeof(Resume)))
		{
			string printed = again.Get<string>("Printed");
			Assert.Contains("Recovered: player life 19, 4 in hand, 1 in play", printed);
			Assert.Contains("[Battle] Player starts turn 3", printed);
		}
		Assert.Equal(50, (int)JsonMapper.ToObject(File.ReadAllText(Path.Combine(folder, "user.json")))["user_class_list"][0]["exp"]);
	}

	public sealed class CutOff : ProgramStart
	{
		public CutOff(int viewerId) : base("tap BtnTouchStart\nwait 60\ntap button2\nwait 600\ntap NextButton\nwait 300\ntap FirstTipsPrefab(Clone)\nwait 60\n"
			+ "tap prefabFooter._underButtons1\nwait 100\ntap ButtonList1.buttons0\nwait 100\ntap prefabFooter._underButtons1\nwait 100\ntap ButtonList1.buttons1\n"
			+ "wait 300\ntap Deck_1\ntap button1\nwait 300\ntap Class_5\nwait 800\ntap DecideButton\nwait 600\ntap TurnEndBtn\nwait 900\n"
			+ "drag PCard_21 up\nwait 120\n", "resumer")
		{
		}
	}

	public sealed class Resume : ProgramStart
	{
		public Resume(int viewerId) : base("tap BtnTouchStart\nwait 60\ntap button2\nwait 300\ntap button1\nwait 900\ntap TurnEndBtn\nwait 900\n"
			+ "tap BattleMenuBtn\ntap button2\ntap button1\nwait 600\n", "resumer")
		{
		}
	}
}
