using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

/// <summary>
/// A task through the game's network client to the application server stand-in: its answer on
/// success, and a result code the server refuses with, which reaches the error callback and the
/// client's error dialog.
/// </summary>
public class NetworkTaskTests
{
	[Fact]
	public void ATaskSucceedsAndAnErrorCodeReachesItsCallbackAndDialog()
	{
		TestGame.ToMyPage();
		NetworkManager network = Toolbox.NetworkManager;
		string name;
		lock (GameServer.SyncRoot)
		{
			name = GameServer.State["user_info"]["name"].ToString();
		}

		bool succeeded = false;
		NameUpdateTask rename = new NameUpdateTask();
		rename.SetParameter("Renamed");
		network.StartCoroutine(network.Connect(rename, code => succeeded = true, null, null, true, false, true));
		Assert.True(Engine.RunUntil(() => succeeded, 600), "the name update succeeds");
		// Each answer closes its connection: the listener drops one idle for 15 s, and a request sent on it just then is lost.
		Assert.Equal("close", new WWW(GameServer.BaseUrl + "check/get_language", new byte[0]).responseHeaders.GetValueOrDefault("CONNECTION"));
		lock (GameServer.SyncRoot)
		{
			Assert.Equal("Renamed", GameServer.State["user_info"]["name"].ToString());
		}

		int errorCode = 0;
		NameUpdateTask blank = new NameUpdateTask();
		blank.SetParameter(" ");
		network.StartCoroutine(network.Connect(blank, code => succeeded = false, null, code => errorCode = code, true, false, true));
		Assert.True(Engine.RunUntil(() => errorCode != 0, 600), "the server's refusal reaches the error callback");
		Assert.True(succeeded);
		Assert.NotEqual(BaseTask.ResultCode.SUCCESS, errorCode);
		DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
		Assert.NotNull(dialog);
		dialog.CloseWithoutSelect();

		// The player's name back, for the tests that follow.
		NameUpdateTask back = new NameUpdateTask();
		back.SetParameter(name);
		network.StartCoroutine(network.Connect(back, null, null, null, true, false, true));
		Engine.RunFrames(30);
	}
}
