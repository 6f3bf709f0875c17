using System.IO;
using Xunit;
using Game = Wizard.Tests.NetworkBattleTests.Game;

/// <summary>Named players started from the program's start twice, each start a game instance of its own.</summary>
public class ReturningPlayerTests
{
	private const string TO_MY_PAGE = "tap BtnTouchStart\nwait 60\ntap button2\nwait 600\ntap NextButton\nwait 300\n";
	private const string TO_OTHER_MENU = TO_MY_PAGE + "tap FirstTipsPrefab(Clone)\nwait 60\ntap button1\ntap prefabFooter._underButtons1\nwait 120\n"
		+ "tap ButtonList1.buttons0\nwait 120\ntap prefabFooter._underButtons6\nwait 120\n";

	/// <summary>A named player started again has the name it took and the setting it switched.</summary>
	[Fact]
	public void NamedPlayerStartedAgainKeepsItsNameAndSetting()
	{
		Fresh("returner");
		using (new Game(0, typeof(NameAndSetting)))
		{
		}
		using (var again = new Game(0, typeof(StartAgain)))
		{
			Assert.Contains("[MyPage] Ret Urner rank", again.Get<string>("Printed"));
			Assert.Contains("Battle Effects | _toggle: on", again.Get<string>("Printed"));
		}
	}

	/// <summary>
	/// A transfer code set from the Other menu opens the account on another player's title: a
	/// wrong password is refused, the right one moves the account there and the game restarts as it;
	/// the giver's next start ends its session, and a third player is refused the spent code; the
	/// account renamed on the taker's next start is found by the third's friend search by that name.
	/// </summary>
	[Fact]
	public void TransferCodeFromTheOtherMenuMovesTheAccount()
	{
		Fresh("giver");
		Fresh("taker");
		Fresh("third");
		using (var giver = new Game(0, typeof(CodeSet)))
		{
			Assert.Contains("ID: " + GameStart.ViewerIdOf("giver") + "\nPassword: giver2transfer", giver.Get<string>("Printed"));
		}
		using (var taker = new Game(0, typeof(Transfer)))
		{
			string printed = taker.Get<string>("Printed");
			Assert.Contains("Transfer Failed | The ID or the password is wrong.", printed);
			Assert.Contains(string.Format("UserIDLabel: ID: {0:#,0}", GameStart.ViewerIdOf("giver")).Replace(",", " "), printed.Substring(printed.IndexOf("Transfer Complete")));
		}
		using (var giver = new Game(0, typeof(GiverAgain)))
		{
			Assert.Contains("Session Ended | This data is in use on another device.", giver.Get<string>("Printed"));
		}
		using (var third = new Game(0, typeof(SecondUse)))
		{
			Assert.Contains("Transfer Failed | The ID or the password is wrong.", third.Get<string>("Printed"));
		}
		using (new Game(0, typeof(TakerRenames)))
		{
		}
		using (var third = new Game(0, typeof(ThirdSearches)))
		{
			Assert.Contains("Found_" + GameStart.ViewerIdOf("giver") + ": Tak Er  ID:", third.Get<string>("Printed"));
		}
	}

	private static void Fresh(string name)
	{
		string folder = Path.Combine(Path.GetTempPath(), "wizard-player-" + name);
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
	}

	public sealed class NameAndSetting : ProgramStart
	{
		public NameAndSetting(int viewerId) : base(TO_OTHER_MENU + "tap ProfileButton\nwait 120\ntap _obj_userNameChangeBtn\ntap dialogInputOriginalClose.labels0\n"
			+ "type Ret Urner\ntap button1\ntap button1\ntap prefabFooter._underButtons6\nwait 120\ntap SettingButton\ntap _toggle #2\ntap button1\n", "returner")
		{
		}
	}

	public sealed class StartAgain : ProgramStart
	{
		public StartAgain(int viewerId) : base(TO_MY_PAGE + "tap prefabFooter._underButtons6\nwait 120\ntap SettingButton\nshow\n", "returner")
		{
		}
	}

	public sealed class CodeSet : ProgramStart
	{
		public CodeSet(int viewerId) : base(TO_OTHER_MENU + "tap AccountButton\ntap _publishCodeButton\ntap dialogInputOriginalClose.labels0\ntype giver2transfer\ntap button1\nwait 60\n", "giver")
		{
		}
	}

	/// <summary>The title's data transfer with the giver's id, a wrong password and then the right one.</summary>
	public sealed class Transfer : ProgramStart
	{
		public Transfer(int viewerId) : base("tap ButtonTransfer\nwait 60\ntap button1\n" + Code("giver2wrong") + "tap button1\n" + Code("giver2transfer")
			+ "tap button1\nwait 60\ntap button1\nwait 60\ntap button1\nwait 600\nshow\n", "taker")
		{
		}

		internal static string Code(string password)
		{
			return "tap _inputCodeButton\ntap dialogInputOriginalClose.labels0\ntype " + GameStart.ViewerIdOf("giver") + "\ntap button1\n"
				+ "tap dialogInputOriginalClose.labels0\ntype " + password + "\ntap button1\nwait 60\n";
		}
	}

	/// <summary>The giver's next start, after the account moved to the taker.</summary>
	public sealed class GiverAgain : ProgramStart
	{
		public GiverAgain(int viewerId) : base("tap BtnTouchStart\nwait 60\n", "giver")
		{
		}
	}

	/// <summary>The title's data transfer with the giver's id and password, once the taker spent them.</summary>
	public sealed class SecondUse : ProgramStart
	{
		public SecondUse(int viewerId) : base("tap ButtonTransfer\nwait 60\ntap button1\n" + Transfer.Code("giver2transfer"), "third")
		{
		}
	}

	/// <summary>The taker's next start: the moved account renamed from the profile screen.</summary>
	public sealed class TakerRenames : ProgramStart
	{
		public TakerRenames(int viewerId) : base("tap BtnTouchStart\nwait 60\ntap button2\nwait 600\ntap FirstTipsPrefab(Clone)\nwait 60\ntap button1\ntap prefabFooter._underButtons1\nwait 120\n"
			+ "tap ButtonList1.buttons0\nwait 120\ntap prefabFooter._underButtons6\nwait 120\ntap ProfileButton\nwait 120\ntap _obj_userNameChangeBtn\ntap dialogInputOriginalClose.labels0\ntype Tak Er\ntap button1\nwait 60\n", "taker")
		{
		}
	}

	/// <summary>The third player's friend search of the giver's id.</summary>
	public sealed class ThirdSearches : ProgramStart
	{
		public ThirdSearches(int viewerId) : base(TO_OTHER_MENU + "tap prefabFooter._underButtons0\nwait 120\ntap FriendButton\nwait 90\ntap SearchTab\ntap _searchInput\ntype "
			+ GameStart.ViewerIdOf("giver") + "\ntap SearchButton\nwait 90\nshow\n", "third")
		{
		}
	}
}
