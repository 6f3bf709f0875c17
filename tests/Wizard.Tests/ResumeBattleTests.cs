using System.IO;
using LitJson;
using Xunit;
using Game = Wizard.Tests.NetworkBattleTests.Game;
using static Wizard.Tests.NetworkBattleTests;

/// <summary>A battle cut off by the program's end, resumed on the named player's next start.</summary>
[Collection("NetworkBattle")]
public class ResumeBattleTests
{
	/// <summary>
	/// A free match cut off by both programs' end (the realtime server keeps it) and resumed on both
	/// sides: the replayed board is the board of the cut, a leader attacked loses life on both boards
	/// (one leader each, not the opening's and the recovery's), and the battle plays on to both results,
	/// each counting in the class experience its finish gave.
	/// </summary>
	[Fact]
	public void NetworkBattleCutOffIsResumedOnBothSidesFromTheCut()
	{
		RealtimeServer.Start();
		foreach (int id in new[] { 910000061, 910000062 })
		{
			string folder = Path.Combine(Path.GetTempPath(), "wizard-resume-" + id);
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}
		string[] cut;
		using (var a = new Game(910000061, typeof(Returning)))
		using (var b = new Game(910000062, typeof(Returning)))
		{
			Assert.True(Run(() => a.Get<bool>("AtMyPage") && b.Get<bool>("AtMyPage"), a, b));
			a.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
			b.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
			Assert.True(Run(() => a.Get<bool>("InTurn") || b.Get<bool>("InTurn"), a, b), "the first turn starts");
			for (int turn = 0; turn < 3; turn++)
			{
				Game side = a.Get<bool>("InTurn") ? a : b;
				Game other = side == a ? b : a;
				side.Do("PlayFollower");
				side.Do("EndTurn");
				Assert.True(Run(() => other.Get<bool>("InTurn"), a, b), "the turn passes");
			}
			cut = new[] { a.Get<string>("Board"), b.Get<string>("Board") };
		}
		using (var a = new Game(910000061, typeof(Returning)))
		using (var b = new Game(910000062, typeof(Returning)))
		{
			Assert.True(Run(() => a.Get<bool>("InTurn") || b.Get<bool>("InTurn"), a, b), "a side's turn goes on: " + a.Get<string>("Where") + " / " + b.Get<string>("Where"));
			Assert.Equal(cut, new[] { a.Get<string>("Board"), b.Get<string>("Board") });
			// Once the resumed boards take input (after some seconds, as the walks wait), the side in turn attacks the
			// other's leader (turns played on until a follower may): its life falls on both boards.
			int frames = 0;
			Run(() => ++frames > 700, a, b);
			for (int turn = 0; !(a.Get<bool>("InTurn") ? a : b).Get<bool>("MayAttackLeader"); turn++)
			{
				Game side = a.Get<bool>("InTurn") ? a : b;
				Assert.True(turn < 6, "a follower may attack");
				side.Do("PlayFollower");
				side.Do("EndTurn");
				Assert.True(Run(() => (side == a ? b : a).Get<bool>("InTurn"), a, b), "the turn passes");
			}
			Game attacker = a.Get<bool>("InTurn") ? a : b, defender = attacker == a ? b : a;
			int life = defender.Get<int[]>("Lives")[0];
			attacker.Do("AttackLeader");
			Assert.True(Run(() => attacker.Get<int[]>("Lives")[1] < life && defender.Get<int[]>("Lives")[0] < life, a, b), "the enemy leader's life falls on both boards: " + attacker.Get<string>("Board") + " / " + defender.Get<string>("Board"));
			int[] exp = { a.Get<int>("ClassExp"), b.Get<int>("ClassExp") };
			(a.Get<bool>("InTurn") ? a : b).Do("Retire");
			Assert.True(Run(() => a.Get<bool>("AtResult") && b.Get<bool>("AtResult"), a, b), "both reach their results");
			// Each result counts in the class experience its finish gave (a win's 100, a loss's 50), as the state keeps it.
			Assert.True(Run(() => a.Get<int[]>("ResultPoints")[1] > 0 && b.Get<int[]>("ResultPoints")[1] > 0, a, b), "both results count in class experience");
			Assert.Equal(new[] { a.Get<int>("ClassExp") - exp[0], b.Get<int>("ClassExp") - exp[1] }, new[] { a.Get<int[]>("ResultPoints")[1], b.Get<int[]>("ResultPoints")[1] });
		}
	}

	/// <summary>A player coming back to the same folder, who answers the title's question with Resume.</summary>
	public sealed class Returning : Wizard.Tests.GameClient
	{
		public Returning(int viewerId) : base(viewerId, Path.Combine(Path.GetTempPath(), "wizard-resume-" + viewerId))
		{
		}
	}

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
		public CutOff(int viewerId) : base("tap BtnTouchStart\nwait 60\ntap button2\nwait 600\ntap NextButton\nwait 300\ntap FirstTipsPrefab(Clone)\nwait 60\ntap button1\n"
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
