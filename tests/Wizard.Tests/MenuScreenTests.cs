using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using Game = Wizard.Tests.NetworkBattleTests.Game;
using SettingBase = Wizard.Dialog.Setting.SettingBase;

/// <summary>
/// The screens outside battle that the title, my page's menus and the footer lead to: title jobs,
/// story, profile, missions, presents, friends and settings, walked with their own buttons.
/// </summary>
public class MenuScreenTests
{
	[Fact]
	public void TitleSignsUpAsksForTheNewTermsAndLooksUpATransitionCode()
	{
		TestGame.Boot();
		if (TestGame.Scene != UIManager.ViewScene.Title)
		{
			// Another test went on: back to the title from my page.
			Home();
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Title);
			Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Title && GameObject.Find("ButtonMenu") != null, 3000), "back to the title from " + TestGame.Scene);
			Engine.RunFrames(60);
		}
		int viewerId;
		lock (GameServer.SyncRoot)
		{
			// A code the player set for this account (on another device).
			GameServer.State["transition_code_password"] = "abcdEFGH12345678";
			// New versions of the terms and the privacy policy.
			GameServer.State["agreement"]["tos_id"] = 2;
			GameServer.State["agreement"]["policy_id"] = 2;
		}

		// The title's menu.
		Tap("ButtonMenu");
		Assert.Equal(Wizard.Data.SystemText.Get("Title_0006"), Dialog().GetTitleText());
		TapInDialog("_closeButton");

		// Data transfer: the player logs in (a new player signs up first: the server hands out
		// its viewer id), then the transfer menu, the viewer id and password of the account to
		// take over.
		Tap("ButtonTransfer");
		Assert.True(Engine.RunUntil(() => Dialog() != null, 600));
		lock (GameServer.SyncRoot)
		{
			viewerId = (int)GameServer.State["viewer_id"];
			Assert.Equal((int)GameServer.State["signup_viewer_id"], viewerId);
		}
		Assert.Equal(viewerId, Cute.Certification.ViewerId);
		TapInDialog("button1");
		TapInDialog("_inputCodeButton");
		Dialog().InputAreaObjs.labels[0].text = viewerId.ToString();
		TapInDialog("button1");
		Dialog().InputAreaObjs.labels[0].text = "abcdEFGH12345678";
		TapInDialog("button1");
		// The code opens this very account.
		Assert.Contains(Wizard.Data.SystemText.Get("Account_0076"), DialogShown());
		while (Dialog() != null)
		{
			Dialog().CloseWithoutSelect();
			Engine.RunFrames(30);
		}

		// The language the server allows for this device is set; the language dialog offers the
		// server's languages and keeps the choice.
		Assert.Contains(Cute.CustomPreference.GetLanguage(), Global.LanguageList.Keys);
		bool kept = false;
		UIManager.GetInstance().CreateSwitchLanguageDialog(false, null, () => kept = true);
		Engine.RunFrames(30);
		Assert.Contains(Global.LanguageList[Cute.CustomPreference.GetLanguage()], GameStart.Show());
		TapInDialog("button1");
		Assert.True(kept);
		Assert.Equal("1", Cute.Toolbox.SavedataManager.GetString(Cute.SavedataManager.LANGUAGE_FIRST_SET, string.Empty));

		// Start: the new terms and privacy policy are shown and agreed to, then the game goes on.
		Tap("BtnTouchStart");
		Assert.True(Engine.RunUntil(() => Dialog() != null, 600), "the terms are shown");
		DialogBase terms = Dialog();
		TapInDialog("button1");
		Assert.True(Engine.RunUntil(() => Dialog() != null && Dialog() != terms, 600), "the privacy policy is shown");
		TapInDialog("button1");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.LoginBonus || TestGame.Scene == UIManager.ViewScene.MyPage, 3000));
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(2, (int)GameServer.State["agreement"]["tos_agreed_id"]);
			Assert.Equal(2, (int)GameServer.State["agreement"]["policy_agreed_id"]);
		}

		// On to my page; a second start shows my page's first guide, which the player follows.
		Home();
	}

	[Fact]
	public void StoryGoesFromTheClassToItsChapterAndPlaysTheScenario()
	{
		Home();
		Menu(1);
		Tap("ButtonList1.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.ClassSelectionPage && GameObject.Find("Class_1") != null, 600));
		Tap("Class_1");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.AreaSelect && GameStart.Show().Contains("The Forest Road"), 1200), "the area select shows the class's chapters");

		Tap("ChapterListObj.buttons0");
		TapInDialog("button1");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Prologue && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.Contains("Liora", GameStart.Show());
		lock (GameServer.SyncRoot)
		{
			JsonData chapter = Enumerable.Range(0, GameServer.State["user_story_list"].Count).Select(i => GameServer.State["user_story_list"][i]).First(s => (int)s["story_id"] == 1 && (int)s["chapter_id"] == 1);
			Assert.True((int)chapter["play_count"] >= 1);
		}

		// The prologue's title shows, then a tap goes on to the scenario.
		Engine.RunFrames(300);
		Tap("BgArea");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Scenario && GameStart.Show().Contains("The forest road winds"), 1200));
		Tap("m_objColliderBg");
		Engine.RunFrames(200);
		Assert.Contains("Someone is standing in the path.", GameStart.Show());

		// Back to my page before the chapter's battle.
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
		TestGame.ToMyPage();

		// The story's ending rolls its credits; skip goes back to the area select.
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Ending);
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Ending && GameStart.Show().Contains("Thank you for playing."), 1200), "the ending rolls: " + GameStart.Show());
		Tap("m_BtnSkip.buttons0");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.AreaSelect && !UIManager.GetInstance().IsLocked(), 1200));
		TestGame.ToMyPage();
	}

	[Fact]
	public void ProfileShowsThePlayerAndRankingsListTheTop()
	{
		Home();
		Menu(6);
		Tap("ProfileButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Profile && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.Contains("_label_userName: Player", GameStart.Show());
		// A rank 1 player: its battle points, no master points and no master menu.
		Assert.DoesNotContain("_label_headline_MP", GameStart.Show());
		Assert.False(UICamera.Click("_obj_pastRankingBtn"));

		// A new emblem and title, picked in their lists.
		Tap("_obj_emblemChangeBtn");
		Assert.Contains("Silver Crown", GameStart.Show());
		Assert.True(UICamera.Click(GameObject.Find("Item_100003").transform.Find("_obj_collider").gameObject));
		TapInDialog("button1");
		Engine.RunFrames(30);
		Tap("_obj_degreeChangeBtn");
		Assert.True(UICamera.Click(GameObject.Find("Item_200002").transform.Find("_obj_collider").gameObject));
		TapInDialog("button1");
		Engine.RunFrames(30);
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(100003, (int)GameServer.State["user_info"]["selected_emblem_id"]);
			Assert.Equal(200002, (int)GameServer.State["user_info"]["selected_degree_id"]);
		}

		TestGame.ToMyPage();
		Menu(6);
		Tap("RankingButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Ranking && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.Contains("_label_playerName: Cid", GameStart.Show());
		TestGame.ToMyPage();

		// A Master-rank player with a past season (the state edited, and the rank the client loaded with it,
		// as the next start's load gives it): the master menu shows this season's points and place as the
		// master point ranking has them, and Past Rankings the past season.
		UserRank loaded = Wizard.Data.Load.data.user_rank;
		int place, points = loaded.master_point;
		lock (GameServer.SyncRoot)
		{
			GameServer.State["user_rank"]["is_master_rank"] = 1;
			GameServer.State["user_rank"]["master_point"] = 1800;
			GameServer.State["master_point_histories"] = JsonMapper.ToObject("[{\"period_id\": 2, \"begin_time\": \"2026-11-01 00:00:00\", \"end_time\": \"2026-11-30 23:59:59\", \"is_calculated\": 1, \"rank\": 3, \"score\": 2100}]");
			JsonData others = GameServer.State["other_users"];
			place = 1 + Enumerable.Range(0, others.Count).Count(i => (int)others[i]["master_point"] > 1800);
		}
		loaded.is_master_rank = true;
		loaded.master_point = 1800;
		Menu(6);
		Tap("ProfileButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Profile && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.DoesNotContain("Past Rankings", GameStart.Show());
		Tap("_obj_masterMenuBtn");
		string menu = "_partsRankingOrderSprite: number_master_menu_" + place + " | _label_headline_masterPoint: Master Points | _label_masterPoint: 1800";
		Assert.True(Engine.RunUntil(() => GameStart.Show().Contains(menu), 600), GameStart.Show());
		Tap("_obj_pastRankingBtn");
		Assert.Contains("_label_seasonName: Season 2", DialogShown());
		Assert.Contains("_label_masterPoint: 2100 | _label_headline_masterRanking: Master Ranking | _label_masterRanking: 3", DialogShown());
		TapInDialog("button1");
		Tap("_obj_okBtn");
		lock (GameServer.SyncRoot)
		{
			GameServer.State["user_rank"]["is_master_rank"] = 0;
			GameServer.State["user_rank"]["master_point"] = points;
			GameServer.State.Remove("master_point_histories");
		}
		loaded.is_master_rank = false;
		loaded.master_point = points;
		TestGame.ToMyPage();
	}

	[Fact]
	public void ProfileTakesAnEmblemTwiceInOneVisit()
	{
		Home();
		Menu(6);
		Tap("ProfileButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Profile && !UIManager.GetInstance().IsLocked(), 1200));
		// The page's emblem list opens again, whole, after a choice, and the second choice is saved too.
		foreach (int emblem in new[] { 100004, 100002 })
		{
			Tap("_obj_emblemChangeBtn");
			Assert.Contains("Silver Crown", DialogShown());
			Assert.True(UICamera.Click(GameObject.Find("Item_" + emblem).transform.Find("_obj_collider").gameObject));
			TapInDialog("button1");
			Engine.RunFrames(30);
			lock (GameServer.SyncRoot)
			{
				Assert.Equal(emblem, (int)GameServer.State["user_info"]["selected_emblem_id"]);
			}
		}
		TestGame.ToMyPage();
	}

	[Fact]
	public void MissionsAchievementsAndTheLoginBonus()
	{
		Home();
		// Today's login bonus was given on the way in (the login bonus screen before my page).
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(System.DateTime.Now.ToString("yyyy-MM-dd"), (string)GameServer.State["login_bonus"]["last_date"]);
		}
		Tap("MissionButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Mission && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.Contains("Open 3 card packs  ", GameStart.Show());
		// A mission retired: another one from the pool takes its place.
		Tap("Retire_1001");
		TapInDialog("button1");
		Engine.RunFrames(30);
		lock (GameServer.SyncRoot)
		{
			JsonData missions = GameServer.State["user_mission_list"];
			Assert.DoesNotContain(1001, Enumerable.Range(0, missions.Count).Select(i => (int)missions[i]["mission_id"]));
			Assert.Equal(3, missions.Count);
		}
		Assert.DoesNotContain("Mission_1001", GameStart.Show());

		// An achievement reached: its reward received.
		Tap("AchievementTabButton");
		Assert.Contains("Reach level 2 with any class", GameStart.Show());
		int crystals;
		lock (GameServer.SyncRoot)
		{
			crystals = (int)GameServer.State["user_crystal_count"]["total_crystal"];
		}
		Tap("Receive_1");
		Engine.RunFrames(30);
		lock (GameServer.SyncRoot)
		{
			Assert.True((bool)GameServer.State["user_achievement_list"][0]["is_received"]);
			Assert.Equal(crystals + 50, (int)GameServer.State["user_crystal_count"]["total_crystal"]);
		}
		// The row shows it received: no button to receive it again.
		Assert.Null(GameObject.Find("Receive_1"));
		TestGame.ToMyPage();
	}

	[Fact]
	public void APresentReceivedLandsInTheInventoryAndTheHistory()
	{
		Home();
		int rupies;
		lock (GameServer.SyncRoot)
		{
			rupies = (int)GameServer.State["user_crystal_count"]["rupy"];
		}
		Tap("MailButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Mail && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.Contains("500 Rupies", GameStart.Show());
		Tap("Receive_4");
		Engine.RunFrames(60);
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(rupies + 500, (int)GameServer.State["user_crystal_count"]["rupy"]);
		}
		Assert.DoesNotContain("Present_4", GameStart.Show());
		while (Dialog() != null)
		{
			Dialog().CloseWithoutSelect();
			Engine.RunFrames(30);
		}

		// The item history lists it.
		TestGame.ToMyPage();
		Menu(6);
		Tap("ItemHistoryButton");
		Assert.Contains("  500 Rupies  Rupies for your first packs", DialogShown());
		// Received just now, shown in the device's time.
		System.DateTime now = System.DateTime.Now;
		Assert.True(DialogShown().Contains(now.ToString("yyyy/MM/dd HH:mm")) || DialogShown().Contains(now.AddMinutes(-1).ToString("yyyy/MM/dd HH:mm")), DialogShown());
		TapInDialog("_closeButton");
	}

	[Fact]
	public void FriendsSearchApplyAcceptAndPlayedTogether()
	{
		Home();
		Tap("FriendButton");
		Assert.True(Engine.RunUntil(() => TestGame.Scene == UIManager.ViewScene.Friend && !UIManager.GetInstance().IsLocked(), 1200));
		Assert.Contains("Ayla", GameStart.Show());

		// Search Dana and apply.
		Tap("SearchTab");
		Tap("_searchInput");
		Object.FindObjectsOfType<UIInput>().First(i => i.name == "_searchInput").value = "100000004";
		Tap("SearchButton");
		Assert.Contains("Dana", GameStart.Show());
		Tap("Apply_100000004");
		lock (GameServer.SyncRoot)
		{
			Assert.Contains(100000004, Ids(GameServer.State["friend_apply_send_list"]));
		}

		// Accept the application received.
		Tap("ReceiveTab");
		int applyId;
		int applicant;
		lock (GameServer.SyncRoot)
		{
			applyId = (int)GameServer.State["friend_apply_receive_list"][0]["apply_id"];
			applicant = (int)GameServer.State["friend_apply_receive_list"][0]["viewer_id"];
		}
		Tap("Approve_" + applyId);
		lock (GameServer.SyncRoot)
		{
			Assert.Contains(applicant, Ids(GameServer.State["friend_list"]));
		}
		Tap("FriendListTab");
		Assert.Contains("Friend_" + applicant, GameStart.Show());

		// Played together.
		TestGame.ToMyPage();
		Menu(6);
		Tap("PlayedTogetherButton");
		Assert.Contains("Cid", DialogShown());
		TapInDialog("_closeButton");
	}

	[Fact]
	public void SettingsSaveTheInvitationSettingOnTheServer()
	{
		Home();
		bool before;
		lock (GameServer.SyncRoot)
		{
			before = ReceivesInvites();
		}
		Menu(6);
		Tap("SettingButton");
		Wizard.Dialog.Setting.SettingBase setting = Dialog().GetComponentInChildren<Wizard.Dialog.Setting.SettingBase>();
		Assert.NotNull(setting);
		GameObject toggle = setting.FindItem(Wizard.Dialog.Setting.SettingBase.ID.INVITATION_FRIEND_ROOM).GetComponentsInChildren<UIToggle>(true).First().gameObject;
		Assert.True(UICamera.Click(toggle));
		Engine.RunFrames(10);
		TapInDialog("button1");
		Engine.RunFrames(60);
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(!before, ReceivesInvites());
		}
	}

	/// <summary>
	/// Opened again with Mouse Control off, the settings grey its three "with the Mouse" rows (their
	/// buttons take no tap), as right after it is switched off; switched on, the rows take taps.
	/// </summary>
	[Fact]
	public void SettingsOpenedWithMouseControlOffGreyTheMouseRows()
	{
		Home();
		Menu(6);
		Tap("SettingButton");
		bool mouseControl = Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.MOUSE_CONTROL);
		if (mouseControl)
		{
			Assert.True(UICamera.Click(SettingPart(SettingBase.ID.MOUSE_CONTROL, "_toggle")));
			Engine.RunFrames(10);
		}
		TapInDialog("button1");
		Tap("SettingButton");
		foreach (SettingBase.ID row in new[] { SettingBase.ID.MOUSE_SHORTCUT_PLAY, SettingBase.ID.MOUSE_SHORTCUT_EVOLUTION, SettingBase.ID.MOUSE_SHORTCUT_DETAIL })
		{
			Assert.False(UICamera.Click(SettingPart(row, "_nextButton")), row + " is greyed");
			Assert.False(UICamera.Click(SettingPart(row, "_prevButton")), row + " is greyed");
		}
		Assert.True(UICamera.Click(SettingPart(SettingBase.ID.MOUSE_CONTROL, "_toggle")));
		Engine.RunFrames(10);
		Assert.True(UICamera.Click(SettingPart(SettingBase.ID.MOUSE_SHORTCUT_DETAIL, "_nextButton")));
		Assert.True(UICamera.Click(SettingPart(SettingBase.ID.MOUSE_SHORTCUT_DETAIL, "_prevButton")));
		if (!mouseControl)
		{
			Assert.True(UICamera.Click(SettingPart(SettingBase.ID.MOUSE_CONTROL, "_toggle")));
			Engine.RunFrames(10);
		}
		TapInDialog("button1");
	}

	/// <summary>A screen size and Full Screen chosen in the settings show again on the player's next start, as a desktop player keeps its window.</summary>
	[Fact]
	public void SettingsKeepTheScreenSizeAndFullScreenOnTheNextStart()
	{
		FreshPlayer("windowed");
		using (new Game(0, typeof(ScreenChosen)))
		{
		}
		using (var again = new Game(0, typeof(ScreenShownAgain)))
		{
			Assert.Contains("Resolution | _valueLabel: 1280×720 | _titleLabel: Full Screen | _toggle: on", again.Get<string>("Printed"));
		}
	}

	/// <summary>The BGM and Voice sliders dragged by the program's input lines: the volumes shown, kept on reopening and on the next start.</summary>
	[Fact]
	public void SettingsVolumesSlidAreKept()
	{
		FreshPlayer("slider");
		using (var first = new Game(0, typeof(VolumesSlid)))
		{
			string reopened = first.Get<string>("Printed").Split("tap SettingButton").Last();
			Assert.Contains("BGM Volume | _slider: 0.3 | _titleLabel: Sound Effect Volume | _slider: 1 | _titleLabel: Voice Volume | _slider: 0.6", reopened);
		}
		using (var again = new Game(0, typeof(VolumesShownAgain)))
		{
			Assert.Contains("BGM Volume | _slider: 0.3 | _titleLabel: Sound Effect Volume | _slider: 1 | _titleLabel: Voice Volume | _slider: 0.6", again.Get<string>("Printed"));
		}
	}

	/// <summary>The program's input lines from the title to the settings: on a first start past my page's tips and first guide, on a later one straight.</summary>
	private const string TO_MY_PAGE = "tap BtnTouchStart\nwait 60\ntap button2\nwait 600\ntap NextButton\nwait 300\n";
	private const string TO_SETTINGS_FIRST = TO_MY_PAGE + "tap FirstTipsPrefab(Clone)\nwait 60\ntap button1\ntap prefabFooter._underButtons1\nwait 120\n"
		+ "tap ButtonList1.buttons0\nwait 120\ntap prefabFooter._underButtons6\nwait 120\ntap SettingButton\n";
	private const string TO_SETTINGS_AGAIN = TO_MY_PAGE + "tap prefabFooter._underButtons6\nwait 120\ntap SettingButton\nshow\n";

	public sealed class ScreenChosen : ProgramStart
	{
		public ScreenChosen(int viewerId) : base(TO_SETTINGS_FIRST + "tap _prevButton #1\ntap _toggle #1\ntap button1\n", "windowed")
		{
		}
	}

	public sealed class ScreenShownAgain : ProgramStart
	{
		public ScreenShownAgain(int viewerId) : base(TO_SETTINGS_AGAIN, "windowed")
		{
		}
	}

	public sealed class VolumesSlid : ProgramStart
	{
		public VolumesSlid(int viewerId) : base(TO_SETTINGS_FIRST + "slide BGM 0.3\nslide VOICE 0.6\ntap button1\ntap SettingButton\nshow\n", "slider")
		{
		}
	}

	public sealed class VolumesShownAgain : ProgramStart
	{
		public VolumesShownAgain(int viewerId) : base(TO_SETTINGS_AGAIN, "slider")
		{
		}
	}

	/// <summary>
	/// My page with its home menu (the mail, mission and friend buttons). The first time my page
	/// opens, it shows its tips and first guide; the player follows them.
	/// </summary>
	[Fact]
	public void ABannersVoteIsKept()
	{
		Home();
		// The vote's banner (the tenth), a candidate (Crown, the second), the confirmation.
		Transform banner = Object.FindObjectOfType<MyPageBanner>().transform.Find("_uiWrapContent/9");
		Assert.True(UICamera.Click(banner.gameObject));
		Assert.True(Engine.RunUntil(() => Dialog() != null && GameObject.Find("objs1.buttons0") != null, 600), "the vote's candidates are shown");
		Assert.True(UICamera.Click("objs1.buttons0", 2));
		Engine.RunFrames(30);
		TapInDialog("button1");
		Assert.True(Engine.RunUntil(() => DialogShown().Contains("Thank you for voting."), 600), "the vote is cast");
		lock (GameServer.SyncRoot)
		{
			Assert.Equal(2, (int)GameServer.State["user_vote_list"][0]["target_id"]);
		}
		TapInDialog("button1");

		// A second look says whom the player voted for.
		Assert.True(UICamera.Click(banner.gameObject));
		Assert.True(Engine.RunUntil(() => DialogShown().Contains("You voted for Crown."), 600), "the banner shows the vote: " + DialogShown());
		TapInDialog("button1");
	}

	private static void Home()
	{
		TestGame.ToMyPage();
		if (UIManager.GetInstance()._Footer.CurrentIndex != 0)
		{
			Menu(0);
		}
	}

	/// <summary>My page's menu of that footer button, once its cards have moved in.</summary>
	private static void Menu(int index)
	{
		Tap("prefabFooter._underButtons" + index);
		Engine.RunFrames(120);
	}

	/// <summary>TestGame.Tap, telling the screen and its buttons when there is nothing of that name.</summary>
	private static void Tap(string name)
	{
		if (GameObject.Find(name) == null)
		{
			string buttons = string.Join(" ", Object.FindObjectsOfType<UIButton>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.name));
			Assert.Fail("no " + name + " on " + TestGame.Scene + " (dialog " + (Dialog() != null ? Dialog().Describe() : "none") + "): " + buttons);
		}
		TestGame.Tap(name);
	}

	/// <summary>The part of that name in the settings row of that id, in the dialog in front.</summary>
	private static GameObject SettingPart(SettingBase.ID id, string name)
	{
		SettingBase setting = Dialog().GetComponentInChildren<SettingBase>();
		return setting.FindItem(id).GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	/// <summary>A player name without data (its first start).</summary>
	private static void FreshPlayer(string name)
	{
		string folder = Path.Combine(Path.GetTempPath(), "wizard-player-" + name);
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
	}

	/// <summary>The dialog in front.</summary>
	private static DialogBase Dialog()
	{
		return UIManager.GetInstance().NowOpenDialog;
	}

	/// <summary>What the dialog in front shows, as the example's "show" prints it.</summary>
	private static string DialogShown()
	{
		string shown = GameStart.Show();
		int dialog = shown.IndexOf(" || [Dialog] ", System.StringComparison.Ordinal);
		return dialog < 0 ? string.Empty : shown.Substring(dialog);
	}

	/// <summary>Taps the named button of the dialog in front.</summary>
	private static void TapInDialog(string name)
	{
		DialogBase dialog = Dialog();
		Assert.NotNull(dialog);
		Transform button = dialog.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy);
		Assert.True(button != null, "the dialog has a " + name);
		Assert.True(UICamera.Click(button.gameObject));
		Engine.RunFrames(30);
	}

	private static int[] Ids(JsonData list)
	{
		return Enumerable.Range(0, list.Count).Select(i => (int)list[i]["viewer_id"]).ToArray();
	}

	private static bool ReceivesInvites()
	{
		JsonData config = GameServer.State.ContainsKey("user_config") ? GameServer.State["user_config"] : null;
		return config == null || !config.ContainsKey("receive_invitation") || (int)config["receive_invitation"] != 0;
	}
}
