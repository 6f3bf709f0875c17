using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NewAccountTests
{
	/// <summary>
	/// The program started as a brand-new account ("NAME new") agrees to the terms and the privacy
	/// policy, is refused an empty name, takes a real one and goes on to the prologue, the tutorial
	/// still at its first step.
	/// </summary>
	[Fact]
	public void NewAccountAgreesNamesItselfAndReachesThePrologue()
	{
		using (var game = new Wizard.Tests.NetworkBattleTests.Game(0, typeof(NewAccountProgram)))
		{
			string printed = game.Get<string>("Printed");
			Assert.Contains("[Dialog] Terms of Use", printed);
			Assert.Contains("[Dialog] Privacy Policy", printed);
			Assert.Contains("[Dialog] Player Name | Please enter a name.", printed);
			Assert.Contains("[Dialog] Confirm Name | Start as Newcomer?", printed);
			Assert.Contains("[View] Prologue", printed);
			Assert.Equal("Newcomer 1 1 1", game.Get<string>("Account"));
		}
	}
}

/// <summary>
/// The program's start (Program.Main) as a brand-new account, fed its input lines, in a game
/// instance of its own; what it printed, and the account as the game server keeps it.
/// </summary>
public sealed class NewAccountProgram : ProgramStart
{
	private const string LINES = "tap BtnTouchStart\nwait 60\ntap button1\nwait 60\ntap button1\nwait 300\n"
		+ "tap dialogInputOriginalClose.labels0\ntype\ntap button1\ntap button1\n"
		+ "tap dialogInputOriginalClose.labels0\ntype Newcomer\ntap button1\ntap button1\nwait 300\n";

	public NewAccountProgram(int viewerId) : base(LINES, "newcomer", "new")
	{
	}

	/// <summary>The name, the agreed terms and privacy policy versions and the tutorial step.</summary>
	public string Account
	{
		get
		{
			lock (GameServer.SyncRoot)
			{
				var state = GameServer.State;
				return GameJson.GetString(state["user_info"], "name") + " " + GameJson.GetInt(state["agreement"], "tos_agreed_id") + " "
					+ GameJson.GetInt(state["agreement"], "policy_agreed_id") + " " + GameJson.GetInt(state["user_tutorial"], "tutorial_step");
			}
		}
	}
}

/// <summary>
/// The program's start (Program.Main) with its arguments, fed its input lines, in a game instance
/// of its own; what it printed.
/// </summary>
public class ProgramStart
{
	private readonly string _lines;
	private readonly string[] _args;

	protected ProgramStart(string lines, params string[] args)
	{
		_lines = lines;
		_args = args;
	}

	public string Printed { get; private set; }

	public void Boot()
	{
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		var printed = new StringWriter();
		Console.SetIn(new StringReader(_lines));
		Console.SetOut(printed);
		try
		{
			Program.Main(_args);
		}
		finally
		{
			Console.SetIn(input);
			Console.SetOut(output);
		}
		Printed = printed.ToString();
	}

	public void Quit()
	{
		Engine.Reset();
		GameServer.Stop();
	}
}
