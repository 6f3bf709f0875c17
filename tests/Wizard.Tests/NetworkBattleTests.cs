using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wizard.RoomMatch;
using Xunit;
using Object = UnityEngine.Object;

namespace Wizard.Tests
{
	/// <summary>
	/// Network battles between two game instances in one process, each booted from the start
	/// against its own application server (its own user) and both against one realtime server:
	/// rank and free matches, a room match (with a third instance watching it), a two pick run, a
	/// replay, and a battle resumed after its connection dropped. Each battle is ended by a retire
	/// (the free match's once a follower has been played), and every side must reach its result screen.
	/// </summary>
	[Collection("NetworkBattle")]
	public class NetworkBattleTests
	{
		private const int FRAMES = 60 * 120;

		static NetworkBattleTests()
		{
			RealtimeServer.Start();
		}

		[Fact]
		public void RankMatchReachesTheResultOfBoth()
		{
			using (var a = new Game(910000001))
			using (var b = new Game(910000002))
			{
				a.Do("StartMatch", (int)DataMgr.BattleType.RANKBATTLE);
				b.Do("StartMatch", (int)DataMgr.BattleType.RANKBATTLE);
				Game loser = PlayToResult(a, b);
				Game winner = loser == a ? b : a;
				Assert.True(loser.Get<int>("RankPoint") < winner.Get<int>("RankPoint"), "the winner gains more rank points");
				// The result screen counts in the points the finish answer gave (both players start at 0).
				Assert.True(Run(() => winner.Get<int[]>("ResultPoints")[0] == winner.Get<int>("RankPoint") && winner.Get<int[]>("ResultPoints")[1] > 0, a, b),
					"the result screen shows the rank points and class experience gained: " + string.Join(", ", winner.Get<int[]>("ResultPoints")));
				// A win climbs one rank: the rank-up panel's icon turns to the rank reached.
				Assert.True(Run(() => winner.Get<int>("TierUpIcon") != 0, a, b), "the rank-up panel's spin ends");
				Assert.Equal(int.Parse(winner.Get<string>("Rank").Split(' ')[0]), winner.Get<int>("TierUpIcon"));
				// The winner (rank 2 with 50 points) loses the next: the rank reached is kept, and so are its name and its first 50 points; 100 - 50 to rank 3.
				Assert.True(Run(() => a.Get<bool>("HomeFromResult") & b.Get<bool>("HomeFromResult"), a, b), "home: " + a.Get<string>("Where") + " / " + b.Get<string>("Where"));
				a.Do("StartMatch", (int)DataMgr.BattleType.RANKBATTLE);
				b.Do("StartMatch", (int)DataMgr.BattleType.RANKBATTLE);
				Assert.True(Run(() => a.Get<bool>("InTurn") || b.Get<bool>("InTurn"), a, b), "the second match starts");
				winner.Do("Retire");
				Assert.True(Run(() => a.Get<bool>("AtResult") && b.Get<bool>("AtResult"), a, b), "both reach the second result");
				Assert.Equal("2 Beginner 1 (50 to next)", winner.Get<string>("Rank"));
				Assert.Equal(50, winner.Get<int>("RankPoint"));
			}
		}

		/// <summary>
		/// A follower played on one side shows on the other side's board as the enemy's play; the
		/// other side's turn starts only when the turn end arrives.
		/// </summary>
		[Fact]
		public void FreeMatchPlaysEachSideOnTheOtherBoard()
		{
			using (var a = new Game(910000011))
			using (var b = new Game(910000012))
			{
				a.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				b.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				Assert.True(Run(() => a.Get<bool>("InTurn") || b.Get<bool>("InTurn"), a, b), "the first turn starts");
				string played = null;
				for (int turn = 0; turn < 8 && played == null; turn++)
				{
					Game side = a.Get<bool>("InTurn") ? a : b;
					Game other = side == a ? b : a;
					side.Do("PlayFollower");
					played = side.Get<string>("Played");
					if (played != null)
					{
						string enemyPlay = "Enemy plays " + played.Replace("(P", "(E");
						Assert.True(Run(() => other.Get<string[]>("BattleLog").Any(l => l.StartsWith(enemyPlay)), a, b), "the other board shows: " + enemyPlay);
					}
					Assert.False(Run(600, () => other.Get<bool>("InTurn"), a, b), "the other side waits for the turn end");
					side.Do("EndTurn");
					Assert.True(Run(() => other.Get<bool>("InTurn"), a, b), "the turn end passes the turn");
				}
				Assert.NotNull(played);
				PlayToResult(a, b);
				// Home from the result screens: the next match connects anew.
				Assert.True(Run(() => a.Get<bool>("HomeFromResult") & b.Get<bool>("HomeFromResult"), a, b), "home: " + a.Get<string>("Where") + " / " + b.Get<string>("Where"));
				a.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				b.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				Assert.True(Run(() => a.Get<bool>("InBattle") && b.Get<bool>("InBattle"), a, b), "a second match starts: " + a.Get<string>("Where") + " / " + b.Get<string>("Where"));
			}
		}

		[Fact]
		public void RoomIsCreatedEnteredPlayedAndWatched()
		{
			using (var owner = new Game(910000021))
			using (var visitor = new Game(910000022))
			using (var watcher = new Game(910000023))
			{
				owner.Do("TapInTurn", (object)new[] { "menu 2", "ButtonList2.buttons2", "RoomButtonBase.buttons0", "RoomCreateButtonBase.buttons0", "button1" });
				Assert.True(Run(() => owner.Get<int>("RoomId") != 0, owner), "the room is created: " + owner.Get<string>("Where"));
				int roomId = owner.Get<int>("RoomId");
				// The room menu's enter and watch buttons: the room id typed into their dialog.
				visitor.Do("TapInTurn", (object)new[] { "menu 2", "ButtonList2.buttons2", "RoomButtonBase.buttons1", "_input", "type " + roomId, "button1" });
				Assert.True(Run(() => owner.Get<bool>("OpponentInRoom") && visitor.Get<bool>("OpponentInRoom"), owner, visitor), "both are in the room: " + owner.Get<string>("Where") + " / " + visitor.Get<string>("Where"));
				watcher.Do("TapInTurn", (object)new[] { "menu 2", "ButtonList2.buttons2", "RoomButtonBase.buttons2", "_input", "type " + roomId, "button1" });
				Assert.True(Run(() => watcher.Get<int>("RoomId") == roomId, owner, visitor, watcher), "the watcher is in the room: " + watcher.Get<string>("Where"));
				owner.Do("RoomReady");
				Assert.True(Run(() => watcher.Get<int>("RoomSeatsReady") == 1, owner, visitor, watcher), "the watcher sees the owner ready");
				// The owner not run meanwhile (no battle is made yet): the watcher sees both ready.
				visitor.Do("RoomReady");
				Assert.True(Run(() => watcher.Get<int>("RoomSeatsReady") == 2, visitor, watcher), "the watcher sees both ready");
				Assert.True(Run(() => owner.Get<bool>("InBattle") && visitor.Get<bool>("InBattle") && watcher.Get<bool>("InBattle"), owner, visitor, watcher), "the room's battle starts and is watched: " + string.Join(" / ", new[] { owner, visitor, watcher }.Select(g => g.Get<string>("Where"))));
				// The side going first drags a hand card while its first turn's start still plays: the card stays in the hand.
				Assert.True(Run(() => owner.Get<bool>("TurnStarting") || visitor.Get<bool>("TurnStarting"), owner, visitor, watcher), "the first turn's start");
				(owner.Get<bool>("TurnStarting") ? owner : visitor).Do("DragHandCard");
				Assert.True(Run(() => owner.Get<bool>("InTurn") || visitor.Get<bool>("InTurn"), owner, visitor, watcher), "the first turn starts");
				Game retiring = owner.Get<bool>("InTurn") ? owner : visitor;
				Assert.True(retiring.Get<bool>("HandCardShown"), "the dragged card is shown in the hand");
				retiring.Do("Retire");
				Assert.True(Run(() => retiring.Get<bool>("AtResult"), retiring) && Run(() => watcher.Get<bool>("AtResult"), watcher), "the retiring side and the watcher reach their results");
				Assert.Equal(retiring == owner ? "RetireLose" : "RetireWin", watcher.Get<string>("Ending"));
				// The watcher back in the room before the players (held at the result): its room counts the win.
				Assert.True(Run(() => watcher.Get<int>("RoomId") == roomId && watcher.Get<string>("Shown").Contains("m_win: 1 wins"), watcher), "the watcher's room counts the win: " + watcher.Get<string>("Shown"));
				Assert.True(Run(() => owner.Get<bool>("AtResult") && visitor.Get<bool>("AtResult"), owner, visitor), "both players reach their result screens");
				// The watcher sees the first turn begin as the owner did.
				Assert.Contains(owner.Get<string[]>("BattleLog").First(l => l.Contains(" starts turn 1 ")), watcher.Get<string[]>("BattleLog"));
				// Each side's finish names the other as the last player met, and gives no class experience.
				Assert.True(Run(() => owner.Get<int>("LastPlayedWith") == visitor.ViewerId && visitor.Get<int>("LastPlayedWith") == owner.ViewerId, owner, visitor), "each side played with the other");
				Assert.Equal(0, owner.Get<int>("ClassExp") + visitor.Get<int>("ClassExp"));
			}
		}

		/// <summary>
		/// A room invitation: the friend applies to the owner (my page counts it with the stand-in's own
		/// application), cancels it and applies again; the owner rejects that (neither lists it again),
		/// each applies to the other and the owner approves the friend's (both Send tabs empty); the
		/// friend removes the owner, who applies again from a Search tab opened before (pending) and is
		/// approved; the owner creates a room and invites the friend from the opponent's
		/// waiting message; the friend removes the owner and applies again (pending, not a friend at
		/// once); the friend's invitations (my page's room menu) list the owner, and choosing the row
		/// enters the owner's room.
		/// </summary>
		[Fact]
		public void InvitationIsAcceptedIntoTheOwnersRoom()
		{
			using (var owner = new Game(910000071))
			using (var friend = new Game(910000072))
			{
				// Past the first tips, home again (its friends button), as the walks go.
				friend.Do("TapInTurn", (object)new[] { "FirstTipsPrefab(Clone)", "button1", "prefabFooter._underButtons1", "ButtonList1.buttons0", "prefabFooter._underButtons0", "FriendButton", "SearchTab", "_searchInput", "type 910000071", "SearchButton", "Apply_910000071" });
				Assert.True(Run(() => friend.Get<bool>("Tapped"), friend), "the friend applies: " + friend.Get<string>("Where") + friend.Get<string>("Shown"));
				owner.Do("TapInTurn", (object)new[] { "FirstTipsPrefab(Clone)", "button1", "prefabFooter._underButtons1", "ButtonList1.buttons0", "prefabFooter._underButtons0" });
				Assert.True(Run(() => owner.Get<bool>("Tapped") && owner.Get<string>("Shown").Contains("_friendNumberLabel: 2"), owner), "my page counts the applications: " + owner.Get<string>("Shown"));
				// A cancelled application ends for the owner too (her tab lists the new one), a rejected one on both sides.
				friend.Do("TapInTurn", (object)new[] { "SendTab", "Cancel_1000", "SearchTab", "_searchInput", "type 910000071", "SearchButton", "Apply_910000071" });
				Assert.True(Run(() => friend.Get<bool>("Tapped"), friend), "the friend cancels and applies again: " + friend.Get<string>("Shown"));
				owner.Do("TapInTurn", (object)new[] { "FriendButton", "ReceiveTab", "Reject_1001", "SearchTab", "_searchInput", "type 910000072", "SearchButton", "Apply_910000072", "ReceiveTab" });
				Assert.True(Run(() => owner.Get<bool>("Tapped") && owner.Get<string>("Shown").Contains("_countLabel: 1 |"), owner), "the cancelled application ends, the rejected one is not listed again: " + owner.Get<string>("Shown"));
				friend.Do("TapInTurn", (object)new[] { "SendTab", "SearchTab", "_searchInput", "type 910000071", "SearchButton", "Apply_910000071", "SendTab" });
				Assert.True(Run(() => friend.Get<bool>("Tapped") && friend.Get<string>("Shown").Contains("SendApply_1002: Player  ID:910000071  Rank 1 | _countLabel: 9/10"), friend), "the friend's Send tab holds only the new one: " + friend.Get<string>("Shown"));
				// Crossed applications: the owner approves the friend's, and her own to the friend ends.
				owner.Do("TapInTurn", (object)new[] { "ReceiveTab", "Approve_1003", "SendTab" });
				Assert.True(Run(() => owner.Get<bool>("Tapped") && owner.Get<string>("Shown").Contains("_countLabel: 10/10"), owner), "the owner's Send tab is empty: " + owner.Get<string>("Shown"));
				// The friend removes the owner, who applies from the Search tab opened before: pending; the friend approves it.
				owner.Do("TapInTurn", (object)new[] { "SearchTab", "_searchInput", "type 910000072", "SearchButton" });
				Assert.True(Run(() => owner.Get<bool>("Tapped"), owner), "the owner's Search tab: " + owner.Get<string>("Shown"));
				friend.Do("TapInTurn", (object)new[] { "FriendListTab", "Remove_910000071" });
				Assert.True(Run(() => friend.Get<bool>("Tapped") && friend.Get<string>("Shown").Contains("_countLabel: 1/30"), friend), "the friend removes the owner: " + friend.Get<string>("Shown"));
				owner.Do("TapInTurn", (object)new[] { "Apply_910000072", "SendTab" });
				Assert.True(Run(() => owner.Get<bool>("Tapped") && owner.Get<string>("Shown").Contains("SendApply_"), owner), "the owner's application waits: " + owner.Get<string>("Shown"));
				friend.Do("TapInTurn", (object)new[] { "ReceiveTab", "Approve_1003" });
				Assert.True(Run(() => friend.Get<bool>("Tapped"), friend), "the friend approves the owner: " + friend.Get<string>("Shown"));
				owner.Do("TapInTurn", (object)new[] { "prefabFooter._underButtons0", "menu 2", "ButtonList2.buttons2", "RoomButtonBase.buttons0", "RoomCreateButtonBase.buttons0", "button1", "m_messageObjs", "_buttonObject #2", "button1", "button1" });
				Assert.True(Run(() => owner.Get<bool>("Tapped"), owner), "the owner invites the friend: " + owner.Get<string>("Where"));
				friend.Do("TapInTurn", (object)new[] { "FriendListTab" });
				Assert.True(Run(() => friend.Get<string>("Shown").Contains("Friend_910000071"), friend), "the approved friend lists the owner: " + friend.Get<string>("Shown"));
				friend.Do("TapInTurn", (object)new[] { "Remove_910000071", "SearchTab", "_searchInput", "type 910000071", "SearchButton", "Apply_910000071", "SendTab" });
				Assert.True(Run(() => friend.Get<bool>("Tapped") && friend.Get<string>("Shown").Contains("SendApply_"), friend), "the new application waits: " + friend.Get<string>("Shown"));
				friend.Do("TapInTurn", (object)new[] { "prefabFooter._underButtons0", "menu 2", "ButtonList2.buttons2", "RoomButtonBase.buttons1", "RoomInButtonBase.buttons1", "Invite_910000071" });
				Assert.True(Run(() => owner.Get<int>("RoomId") != 0 && friend.Get<int>("RoomId") == owner.Get<int>("RoomId") && owner.Get<bool>("OpponentInRoom"), owner, friend),
					"the friend is in the owner's room: " + owner.Get<string>("Where") + " / " + friend.Get<string>("Where"));
			}
		}

		[Fact]
		public void TwoPickRunDraftsBattlesAndEndsWithRewards()
		{
			using (var a = new Game(910000031))
			using (var b = new Game(910000032))
			{
				// b takes the 500 rupies present and exchanges an Arena Ticket for 2500 rupies, then enters with the ticket.
				b.Do("TapInTurn", (object)new[] { "FirstTipsPrefab(Clone)", "button1", "prefabFooter._underButtons1", "ButtonList1.buttons0", "prefabFooter._underButtons0", "MailButton", "Receive_4", "button1", "prefabFooter._underButtons0", "menu 5", "ButtonList5.buttons0", "InfoSupply.buttons2", "_btnBuyItem #4", "button1", "button1", "button1" });
				Assert.True(Run(() => b.Get<bool>("Tapped") && b.Get<bool>("AtMyPage"), b), "the ticket exchanged: " + b.Get<string>("Where"));
				int rupies = b.Get<int>("StateRupies");
				foreach (var game in new[] { a, b })
				{
					game.Do("TwoPickDraft", game == a ? "CrystalButton" : "TicketButton");
					Assert.True(Run(() => game.Get<int>("TwoPickDeckCount") == TwoPickCardSelectBase.DECK_CARD_MAX && game.Get<bool>("TwoPickReady"), game), "the draft ends with a full deck: " + game.Get<string>("Where"));
					if (game == a)
					{
						// The arena's stage select opens its dialog, closed with its OK.
						game.Do("TapInTurn", (object)new[] { "StageSelectButton" });
						Assert.True(Run(() => game.Get<bool>("Tapped") && game.Get<string>("Shown").Contains("[Dialog] _titleLabel: Confirm"), game), "the stage select opens: " + game.Get<string>("Shown"));
						game.Do("TapInTurn", (object)new[] { "button1" });
						Assert.True(Run(() => game.Get<bool>("Tapped") && !game.Get<string>("Shown").Contains("Confirm"), game), "the stage select closes: " + game.Get<string>("Shown"));
					}
					game.Do("TwoPickBattle");
				}
				// The crystal entry took 150 of the 500 crystals held, the ticket entry no rupies.
				Assert.Equal("350", a.Get<string>("Crystals"));
				Assert.Equal(rupies, b.Get<int>("StateRupies"));
				PlayToResult(a, b);
				// Battles 2 to 5 from the result's Back to Two Pick.
				for (int played = 1; played < 5; played++)
				{
					foreach (var game in new[] { a, b })
					{
						game.Do("TapInTurn", (object)new[] { "RetryBtnObj.buttons0" });
						Assert.True(Run(() => game.Get<bool>("TwoPickReady"), a, b), "back to the arena: " + game.Get<string>("Where"));
						game.Do("TwoPickBattle");
					}
					PlayToResult(a, b);
				}
				// Home, the run resumed and its Get Rewards: the Presents dialog, the top bar's rupies as the server keeps them.
				rupies = a.Get<int>("StateRupies") + b.Get<int>("StateRupies");
				foreach (var game in new[] { a, b })
				{
					game.Do("TapInTurn", (object)new[] { "HomeBtnObj.buttons0", "menu 3", "ButtonList3.buttons0", "ButtonResume" });
					Assert.True(Run(() => game.Get<bool>("TwoPickReady"), a, b), "the run resumed: " + game.Get<string>("Where"));
					game.Do("TwoPickBattle");
					Assert.True(Run(() => game.Get<string>("Shown").Contains("[Dialog] _titleLabel: Presents"), a, b), "the presents: " + game.Get<string>("Shown"));
					Assert.Equal(game.Get<int>("StateRupies").ToString(), game.Get<string>("Rupies"));
				}
				// The five battles' wins, 50 rupies each.
				Assert.Equal(rupies + 250, a.Get<int>("StateRupies") + b.Get<int>("StateRupies"));
			}
		}

		[Fact]
		public void ReplayOfAFinishedMatchReachesItsResult()
		{
			using (var a = new Game(910000041))
			using (var b = new Game(910000042))
			{
				a.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				b.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				Game retiring = PlayToResult(a, b);
				// Home from the result, the other menu's replay list naming the battle, and its newest row.
				a.Do("TapInTurn", (object)new[] { "HomeBtnObj.buttons0", "menu 6", "ReplayButton" });
				Assert.True(Run(() => a.Get<bool>("AtMyPage"), a), "home from the result: " + a.Get<string>("Where"));
				Assert.True(Run(() => a.Get<string>("Shown").Contains("_descriptionLabel: Free Match / "), a), "the replay list names the battle: " + a.Get<string>("Shown"));
				a.Do("TapInTurn", (object)new[] { "_replayDialogContent" });
				Assert.True(Run(() => a.Get<bool>("InBattle") && a.Get<bool>("IsReplay"), a), "the replay starts: " + a.Get<string>("Where"));
				Assert.True(Run(() => a.Get<bool>("AtResult"), a), "the replay reaches its result");
				Assert.Equal(retiring == a ? "RetireLose" : "RetireWin", a.Get<string>("Ending"));
			}
		}

		/// <summary>
		/// A rank match, then a free match, each under a start of the realtime stand-in of its own (loaded
		/// anew, as a new program starts it): the free match's row plays the free match.
		/// </summary>
		[Fact]
		public void ReplayOfABattleAfterTheRealtimeServerStartedAgainIsThatBattle()
		{
			string url = Environment.GetEnvironmentVariable(RealtimeServer.URL_ENVIRONMENT_VARIABLE);
			string port = Environment.GetEnvironmentVariable(RealtimeServer.PORT_ENVIRONMENT_VARIABLE);
			using (var a = new Game(910000081))
			using (var b = new Game(910000082))
			{
				try
				{
					Environment.SetEnvironmentVariable(RealtimeServer.PORT_ENVIRONMENT_VARIABLE, null);
					StartRealtimeServerAgain();
					a.Do("StartMatch", (int)DataMgr.BattleType.RANKBATTLE);
					b.Do("StartMatch", (int)DataMgr.BattleType.RANKBATTLE);
					Game loser = PlayToResult(a, b);
					Game winner = loser == a ? b : a;
					Assert.True(Run(() => a.Get<bool>("HomeFromResult") & b.Get<bool>("HomeFromResult"), a, b), "home: " + a.Get<string>("Where") + " / " + b.Get<string>("Where"));
					StartRealtimeServerAgain();
					a.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
					b.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
					PlayToResult(a, b);
					loser.Do("TapInTurn", (object)new[] { "HomeBtnObj.buttons0", "menu 6", "ReplayButton", "_replayDialogContent" });
					Assert.True(Run(() => loser.Get<bool>("InBattle") && loser.Get<bool>("IsReplay"), a, b), "the replay starts: " + loser.Get<string>("Where"));
					// The opponent had no rank points when the rank match began, and the rank win's when the free match did.
					Assert.Equal(winner.Get<int>("RankPoint"), loser.Get<int>("ReplayOpponentPoint"));
				}
				finally
				{
					Environment.SetEnvironmentVariable(RealtimeServer.URL_ENVIRONMENT_VARIABLE, url);
					Environment.SetEnvironmentVariable(RealtimeServer.PORT_ENVIRONMENT_VARIABLE, port);
				}
			}
		}

		/// <summary>A new start of the realtime stand-in (its statics its own); the application servers use it from then on.</summary>
		private static void StartRealtimeServerAgain()
		{
			Assembly server = new AssemblyLoadContext("the realtime stand-in started again").LoadFromAssemblyPath(typeof(RealtimeServer).Assembly.Location);
			Assert.NotEqual(RealtimeServer.BaseUrl, server.GetType("RealtimeServer").GetMethod("Start").Invoke(null, null));
		}

		[Fact]
		public void DroppedConnectionRecoversTheBattle()
		{
			using (var a = new Game(910000051))
			using (var b = new Game(910000052))
			{
				a.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				b.Do("StartMatch", (int)DataMgr.BattleType.FREEBATTLE);
				Assert.True(Run(() => a.Get<bool>("InTurn") || b.Get<bool>("InTurn"), a, b), "the first turn starts");
				Game first = a.Get<bool>("InTurn") ? a : b;
				Game second = first == a ? b : a;
				Assert.True(RealtimeServer.DropConnections(first.ViewerId) > 0);
				first.Do("EndTurn");
				Assert.True(Run(() => second.Get<bool>("InTurn"), a, b), "the turn end sent after the drop arrives");
				second.Do("Retire");
				Assert.True(Run(() => a.Get<bool>("AtResult") && b.Get<bool>("AtResult"), a, b));
			}
		}

		/// <summary>Both players through the mulligan; the side at turn retires (and is returned).</summary>
		private static Game PlayToResult(Game a, Game b, params Game[] others)
		{
			Game[] all = new[] { a, b }.Concat(others).ToArray();
			Assert.True(Run(() => a.Get<bool>("InTurn") || b.Get<bool>("InTurn"), all), "the first turn starts: " + a.Get<string>("Where") + " / " + b.Get<string>("Where"));
			Game retiring = a.Get<bool>("InTurn") ? a : b;
			retiring.Do("Retire");
			Assert.True(Run(() => all.All(g => g.Get<bool>("AtResult")), all), "every side reaches its result screen: " + string.Join(" / ", all.Select(g => g.Get<string>("Where"))));
			return retiring;
		}

		/// <summary>Runs the games' frames in turn until the condition holds.</summary>
		internal static bool Run(Func<bool> condition, params Game[] games)
		{
			return Run(FRAMES, condition, games);
		}

		private static bool Run(int frames, Func<bool> condition, params Game[] games)
		{
			for (int i = 0; i < frames; i++)
			{
				if (condition())
				{
					return true;
				}
				foreach (Game game in games)
				{
					game.Do("Step");
				}
			}
			return condition();
		}

		/// <summary>
		/// One game instance: the client, the engine, the plug-ins and the application server are
		/// loaded again into a load context of their own (their statics are the instance's), while
		/// the realtime server is shared.
		/// </summary>
		internal sealed class Game : IDisposable
		{
			private readonly object _client;

			public Game(int viewerId) : this(viewerId, typeof(GameClient))
			{
				Assert.True(Run(() => Get<bool>("AtMyPage"), this), "the game reaches its home screen: " + Get<string>("Where"));
			}

			/// <summary>A booted instance whose player is the given client class (built with the viewer id).</summary>
			public Game(int viewerId, Type client)
			{
				ViewerId = viewerId;
				var context = new InstanceContext();
				Assembly tests = context.LoadFromAssemblyPath(typeof(NetworkBattleTests).Assembly.Location);
				_client = Activator.CreateInstance(tests.GetType(client.FullName), viewerId);
				Do("Boot");
			}

			public int ViewerId { get; private set; }

			public void Do(string name, params object[] args)
			{
				Invoke(name, args);
			}

			public T Get<T>(string name)
			{
				return (T)_client.GetType().GetProperty(name).GetValue(_client);
			}

			private object Invoke(string name, object[] args)
			{
				try
				{
					return _client.GetType().GetMethod(name).Invoke(_client, args);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
			}

			public void Dispose()
			{
				Do("Quit");
			}
		}

		private sealed class InstanceContext : AssemblyLoadContext
		{
			private static readonly string[] Shared = { "RealtimeServer", "xunit", "Microsoft." };
			private readonly string _dir = Path.GetDirectoryName(typeof(NetworkBattleTests).Assembly.Location);

			protected override Assembly Load(AssemblyName name)
			{
				if (Shared.Any(s => name.Name.StartsWith(s, StringComparison.Ordinal)))
				{
					return null;
				}
				string path = Path.Combine(_dir, name.Name + ".dll");
				return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
			}
		}
	}

	/// <summary>
	/// The player of one game instance (runs inside the instance's load context): what its taps
	/// call on the screens, and what the tests read back.
	/// </summary>
	public class GameClient
	{
		private readonly int _viewerId;
		private readonly int _tutorialStep = 100;
		private readonly string _folder;
		private bool _resume;

		public GameClient(int viewerId)
		{
			_viewerId = viewerId;
		}

		/// <summary>A user at the given tutorial step (1: a new player).</summary>
		public GameClient(int viewerId, int tutorialStep)
		{
			_viewerId = viewerId;
			_tutorialStep = tutorialStep;
		}

		/// <summary>A player of this folder (it comes back as it left) who resumes a battle the title offers.</summary>
		protected GameClient(int viewerId, string folder)
		{
			_viewerId = viewerId;
			_folder = folder;
			_resume = true;
		}

		/// <summary>
		/// Its own user (a viewer id of its own) and data folder, beside only this test run's players (the
		/// game server reads the players beside it); then the game started as the program starts it.
		/// </summary>
		public void Boot()
		{
			var process = System.Diagnostics.Process.GetCurrentProcess();
			string run = Path.Combine(Path.GetTempPath(), "wizard-netbattle-" + process.Id + "-" + process.StartTime.Ticks);
			string stateFile = GameStart.NewPlayer(_folder ?? Path.Combine(run, _viewerId + "-" + Guid.NewGuid().ToString("N")), _viewerId);
			string dir = Path.GetDirectoryName(stateFile);
			if (_tutorialStep != 100)
			{
				JsonData state = JsonMapper.ToObject(File.ReadAllText(stateFile));
				state["user_tutorial"]["tutorial_step"] = _tutorialStep;
				File.WriteAllText(stateFile, state.ToJson());
			}
			string log = Path.Combine(dir, "log.txt");
			Application.logMessageReceived += (message, stackTrace, type) => File.AppendAllText(log, "[" + Scene + "] " + type + ": " + message + "\n" + (type == LogType.Exception ? stackTrace + "\n" : ""));
			Debug.Echo = false;
			GameStart.Boot(stateFile);
		}

		/// <summary>One frame; on the title the user's taps (start, the account-link dialog's button), and the login bonus passed on to my page.</summary>
		public void Step()
		{
			Engine.Step();
			_frames++;
			if (Scene != _shownScene)
			{
				_shownScene = Scene;
				Debug.Log("[View] " + _shownScene);
			}
			if (Scene == UIManager.ViewScene.Title && _frames > _nextTap && Object.FindObjectOfType<TitleUI>() != null)
			{
				_nextTap = _frames + 30;
				if (_resume && _linkAnswered && UICamera.Click("button1"))
				{
					_resume = false;
				}
				else if (UICamera.Click("button2"))
				{
					_linkAnswered = true;
				}
				else if (!_linkAnswered)
				{
					UICamera.Click("BtnTouchStart");
				}
			}
			if (Scene == UIManager.ViewScene.LoginBonus && !UIManager.GetInstance().IsLocked())
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
			}
			NextTap();
		}

		private string[] _taps = new string[0];
		private int _tapIndex;
		private int _nextTurnTap;

		/// <summary>
		/// Taps these in turn, ten seconds on and then a second apart, each once it is there: "menu N" is my page's footer
		/// menu N (what its button calls), "type TEXT" types into the input tapped last, "NAME #N" the N-th of that name.
		/// </summary>
		public void TapInTurn(string[] names)
		{
			_taps = names;
			_tapIndex = 0;
			_resultShown = false;
			// The screen in front finishes its entrance first (a result's buttons come last).
			_nextTurnTap = _frames + 600;
		}

		private void NextTap()
		{
			if (_tapIndex >= _taps.Length || _frames < _nextTurnTap)
			{
				return;
			}
			_nextTurnTap = _frames + 60;
			string name = _taps[_tapIndex];
			if (name.StartsWith("menu ", StringComparison.Ordinal))
			{
				if (AtMyPage && MyPageUINew.GetInstance() != null)
				{
					MyPageUINew.GetInstance().ChangeMenu(int.Parse(name.Substring(5)));
					_tapIndex++;
				}
			}
			else if (name.StartsWith("type ", StringComparison.Ordinal))
			{
				UICamera.selectedObject.GetComponentInParent<UIInput>().value = name.Substring(5);
				_tapIndex++;
			}
			else if (name.Contains(" #") ? UICamera.Click(name.Split(" #")[0], int.Parse(name.Split(" #")[1])) : UICamera.Click(name))
			{
				_tapIndex++;
			}
		}

		/// <summary>Whether every tap given has been made.</summary>
		public bool Tapped
		{
			get { return _tapIndex >= _taps.Length; }
		}

		private int _frames;
		private UIManager.ViewScene _shownScene = UIManager.ViewScene.None;
		private int _nextTap = 60;
		private bool _linkAnswered;

		public void Quit()
		{
			Engine.Reset();
			GameServer.Stop();
		}

		private static UIManager.ViewScene Scene
		{
			get { return UIManager.GetInstance() != null ? UIManager.GetInstance().GetCurrentScene() : UIManager.ViewScene.None; }
		}

		/// <summary>The screen (the arena's step on the arena screen) and the log file, for a failed test's message.</summary>
		public string Where
		{
			get
			{
				var ui = Object.FindObjectOfType<TwoPickUI>();
				return Scene + (ui == null ? "" : " " + ui.Step) + " " + Path.Combine(Application.DataRoot, "log.txt");
			}
		}

		public bool AtMyPage
		{
			get { return Scene == UIManager.ViewScene.MyPage && !UIManager.GetInstance().IsLocked(); }
		}

		/// <summary>The deck chosen (the first class's default deck) and the match screen opened, as the deck choice does.</summary>
		public void StartMatch(int battleType)
		{
			_resultShown = false;
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
			dataMgr.m_BattleType = (DataMgr.BattleType)battleType;
			if (dataMgr.m_BattleType != DataMgr.BattleType.TWO_PICK)
			{
				ChooseDeck();
			}
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
		}

		/// <summary>The first class's default deck, as the deck choice sets it.</summary>
		private static void ChooseDeck()
		{
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
			dataMgr.SetPlayerCharaIdByClassId(1);
			dataMgr.SetSelectDeckId(1);
			dataMgr.SetSelectDefDeck(true);
		}

		private static NetworkBattleManagerBase NetworkBattle
		{
			get { return BattleMgrBase.GetIns() as NetworkBattleManagerBase; }
		}

		/// <summary>What "show" prints of the screen and the dialog in front.</summary>
		public string Shown
		{
			get { return GameStart.Show(); }
		}

		public bool IsReplay
		{
			get { return GameMgr.GetIns().IsReplayBattle; }
		}

		/// <summary>The rank points the replay's opponent had when its battle began, as its detail answer gave them.</summary>
		public int ReplayOpponentPoint
		{
			get { return Data.ReplayBattleInfo.opponent_battle_point; }
		}

		public bool InBattle
		{
			get { return BattleMgrBase.GetIns() != null && BattleMgrBase.GetIns().m_SBattleLoad != null && BattleMgrBase.GetIns().m_SBattleLoad.isLoadEnd; }
		}

		/// <summary>The player's turn has begun (the mulligans are through); the mulligan is submitted as it comes.</summary>
		public bool InTurn
		{
			get
			{
				BattleMgrBase mgr = BattleMgrBase.GetIns();
				if (!InBattle || mgr.IsBattleEndDecided)
				{
					return false;
				}
				var mulligan = mgr.m_MulliganMgr as Wizard.Battle.Mulligan.NetworkMulliganMgr;
				if (mulligan != null && !mulligan.IsPlayerSubmitted && mgr.BattlePlayer.HandCardList.Count > 0 && !GameMgr.GetIns().IsWatchBattle)
				{
					mgr.MulliganSubmit();
				}
				return mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd && (mulligan == null || mulligan.IsOpponentSubmitted);
			}
		}

		/// <summary>The player's first turn's start still plays, the exchange done and the first hand card in the hand view.</summary>
		public bool TurnStarting
		{
			get
			{
				BattleMgrBase mgr = BattleMgrBase.GetIns();
				var mulligan = InTurn || !InBattle ? null : mgr.m_MulliganMgr as Wizard.Battle.Mulligan.MulliganMgrBase;
				return mulligan != null && mulligan.IsCompleted && mgr.BattlePlayer.IsSelfTurn && mgr.BattlePlayer.BattleView.HandView.CardViewList.Contains(mgr.BattlePlayer.HandCardList[0].BattleCardView);
			}
		}

		/// <summary>The first hand card dragged up; HandCardShown: it is still shown in the hand.</summary>
		public void DragHandCard()
		{
			BattleFromStartTests.Drag(BattleMgrBase.GetIns().BattlePlayer.HandCardList[0].GameObject, null);
		}

		public bool HandCardShown
		{
			get
			{
				BattlePlayerBase player = BattleMgrBase.GetIns().BattlePlayer;
				return player.HandCardList[0].GameObject.transform.parent == player.HandControl.Transform;
			}
		}

		public void EndTurn()
		{
			BattleMgrBase.GetIns().OperateMgr.TurnEndOperation(true);
		}

		/// <summary>
		/// A follower the play points pay for, and with no guard of its own (so that the other side's followers may
		/// go on to attack the leader), dragged up from the hand with the touch controls; Played names it (null: none).
		/// </summary>
		public void PlayFollower()
		{
			BattleFromStartTests.UseTouchControls();
			BattleMgrBase battle = BattleMgrBase.GetIns();
			BattleCardBase card = battle.BattlePlayer.HandCardList.Where(c => c.IsUnit && c.Cost <= battle.BattlePlayer.Pp && !c.BaseParameter.Skill.Contains("guard")).OrderBy(c => c.Cost).FirstOrDefault();
			Played = card == null ? null : card.ToString();
			if (card != null)
			{
				BattleFromStartTests.Drag(card.GameObject, null);
			}
		}

		public string Played { get; private set; }

		/// <summary>A follower in play may attack the enemy's leader (no Bulwark on its side).</summary>
		public bool MayAttackLeader
		{
			get { return BattleMgrBase.GetIns().BattlePlayer.InPlayCards.Any(c => c.Attackable && !c.IsCantAttackClass) && !BattleMgrBase.GetIns().BattleEnemy.InPlayCards.Any(c => c.IsGuard); }
		}

		/// <summary>Such a follower dragged onto the enemy's leader as the board shows it: the first active object of its name that is the enemy's.</summary>
		public void AttackLeader()
		{
			BattleMgrBase battle = BattleMgrBase.GetIns();
			BattleFromStartTests.UseTouchControls();
			GameObject leader = Object.FindObjectsOfType<GameObject>().First(o => o.name == battle.BattleEnemy.Class.GameObject.name && o.tag == battle.BattleEnemy.Class.GameObject.tag);
			BattleFromStartTests.Drag(battle.BattlePlayer.InPlayCards.First(c => c.Attackable && !c.IsCantAttackClass).GameObject, leader);
		}

		/// <summary>The player's and the enemy's leader life.</summary>
		public int[] Lives
		{
			get { return new[] { BattleMgrBase.GetIns().BattlePlayer.Class.Life, BattleMgrBase.GetIns().BattleEnemy.Class.Life }; }
		}

		/// <summary>Each side's leader life, PP, deck, hand, cards in play (with their numbers) and graveyard.</summary>
		public string Board
		{
			get
			{
				BattleMgrBase battle = BattleMgrBase.GetIns();
				return string.Join(" / ", new BattlePlayerBase[] { battle.BattlePlayer, battle.BattleEnemy }.Select(s => "life " + s.Class.Life + ", PP " + s.Pp + "/" + s.PpTotal
					+ ", deck " + s.DeckCardList.Count + ", hand " + s.HandCardList.Count + ", in play " + string.Join(" ", s.InPlayCards.Select(c => c.GetName() + " " + c.Atk + "/" + c.Life)) + ", graveyard " + s.CemeteryList.Count));
			}
		}

		public string[] BattleLog
		{
			get { return TestGame.BattleLog(BattleMgrBase.GetIns()); }
		}

		public void Retire()
		{
			BattleMgrBase.GetIns().PlayRetire();
		}

		/// <summary>The result screen has been shown (a room's battle goes back to its room after it).</summary>
		public bool AtResult
		{
			get
			{
				BattleResultNewControl result = Object.FindObjectOfType<BattleResultNewControl>();
				_resultShown |= result != null && result.IsResultOn;
				if (NetworkBattle != null)
				{
					_ending = NetworkBattle.JudgeResultReceiveCode.ToString();
				}
				return _resultShown;
			}
		}

		private bool _resultShown;

		/// <summary>The result screen's home button is tapped once the result has set it; true at my page.</summary>
		public bool HomeFromResult
		{
			get
			{
				BattleResultNewControl result = Object.FindObjectOfType<BattleResultNewControl>();
				if (!_homeTapped && result != null && result.HomeBtnObj.buttons[0].onClick.Count > 0)
				{
					_homeTapped = UICamera.Click(result.HomeBtnObj.buttons[0].gameObject);
				}
				return AtMyPage;
			}
		}

		private bool _homeTapped;

		/// <summary>What the result screen counts in: the rank points and the class experience gained.</summary>
		public int[] ResultPoints
		{
			get
			{
				BattleResultNewControl result = Object.FindObjectOfType<BattleResultNewControl>();
				return result == null ? new int[2] : new[] { result.RankExpAdd, result.ClassExpAdd };
			}
		}

		/// <summary>The rank-up panel's icon once its spin has ended (its front art shows): the icon's rank, 0 until then.</summary>
		public int TierUpIcon
		{
			get
			{
				UISprite front = Object.FindObjectsOfType<UISprite>().FirstOrDefault(s => s.name == "TierUpFrontImg");
				UITexture icon = Object.FindObjectsOfType<UITexture>().FirstOrDefault(t => t.name == "TierRankIcon");
				return front != null && front.alpha > 0f && icon != null && icon.mainTexture != null ? int.Parse(icon.mainTexture.name) : 0;
			}
		}

		/// <summary>How the battle ended as its manager judged it (a watcher watches from the room owner's side).</summary>
		public string Ending
		{
			get { return _ending; }
		}

		private string _ending;

		/// <summary>The player's rank points as its application server keeps them.</summary>
		public int RankPoint
		{
			get
			{
				lock (GameServer.SyncRoot)
				{
					return GameJson.GetInt(GameJson.Child(GameServer.State, "user_rank"), "battle_point");
				}
			}
		}

		/// <summary>The player's rank, its name and the points to the next rank as its application server keeps them.</summary>
		public string Rank
		{
			get
			{
				lock (GameServer.SyncRoot)
				{
					JsonData rank = GameJson.Child(GameServer.State, "user_rank");
					return GameJson.GetInt(rank, "rank") + " " + GameJson.GetString(rank, "rank_name") + " (" + GameJson.GetInt(rank, "until_next_rank_point") + " to next)";
				}
			}
		}

		/// <summary>The player last met in battle, as the application server keeps it.</summary>
		public int LastPlayedWith
		{
			get
			{
				lock (GameServer.SyncRoot)
				{
					JsonData played = GameJson.List(GameServer.State, "played_together_list");
					return played.Count == 0 ? 0 : GameJson.GetInt(played[0], "viewer_id");
				}
			}
		}

		/// <summary>The class experience of all classes, as the application server keeps it.</summary>
		public int ClassExp
		{
			get
			{
				lock (GameServer.SyncRoot)
				{
					JsonData classes = GameJson.List(GameServer.State, "user_class_list");
					return Enumerable.Range(0, classes.Count).Sum(i => GameJson.GetInt(classes[i], "exp"));
				}
			}
		}

		public int RoomId
		{
			get { return RoomBase.ConnectController != null && Scene == UIManager.ViewScene.Room ? RoomBase.ConnectController.RoomID : 0; }
		}

		public bool OpponentInRoom
		{
			get
			{
				RoomBase room = Object.FindObjectOfType<RoomBase>();
				return room != null && room.IsExistOppo;
			}
		}

		/// <summary>The room screen's seats that show ready.</summary>
		public int RoomSeatsReady
		{
			get { return Object.FindObjectsOfType<UILabel>().Count(l => l.name == "m_ready" && l.text == Wizard.Data.SystemText.Get("RoomBattle_0022")); }
		}

		/// <summary>The deck chosen, then the ready button of the room.</summary>
		public void RoomReady()
		{
			ChooseDeck();
			Tap(Object.FindObjectOfType<RoomBase>(), "OnBtnReady", (GameObject)null);
		}

		/// <summary>The arena from my page's footer menu, entered through the entry dialog's pay button; the first class offered, then the left card of each pair.</summary>
		public void TwoPickDraft(string payButton)
		{
			TapInTurn(new[] { "menu 3", "ButtonList3.buttons0", "ButtonIn", payButton, "button1" });
			_twoPickStep = 2;
		}

		private int _twoPickStep;

		public int TwoPickDeckCount
		{
			get
			{
				var ui = Object.FindObjectOfType<TwoPickUI>();
				if (ui == null || UIManager.GetInstance().IsLocked())
				{
					return 0;
				}
				TwoPickClassSelectBase classSelect = ui._classSelectClass;
				if (_twoPickStep == 2 && classSelect != null && classSelect.IsButtonEnable && ui.Step == TwoPickUI.STEP.SCENE_CLASS_SEL)
				{
					_twoPickStep = 3;
					Tap(classSelect, "OnClickClass", 0);
				}
				TwoPickCardSelectBase cardSelect = ui._cardSelectClass;
				if (_twoPickStep == 3 && cardSelect != null && cardSelect.IsButtonEnable && ui.Step == TwoPickUI.STEP.SCENE_CARD_PICK)
				{
					Tap(cardSelect, "OnClickPair", TwoPickCardSelectBase.PICK_SIDE.LEFT);
				}
				var deck = Data.TwoPickInfo != null ? Data.TwoPickInfo.deckInfo : null;
				return deck != null && deck.cardIds != null ? deck.cardIds.Length : 0;
			}
		}

		/// <summary>The crystals the top bar shows.</summary>
		public string Crystals
		{
			get { return GameObject.Find("OriginalTopBar.labels2").GetComponent<UILabel>().text; }
		}

		/// <summary>The rupies the top bar shows.</summary>
		public string Rupies
		{
			get { return GameObject.Find("OriginalTopBar.labels1").GetComponent<UILabel>().text; }
		}

		/// <summary>The player's rupies as its application server keeps them.</summary>
		public int StateRupies
		{
			get
			{
				lock (GameServer.SyncRoot)
				{
					return GameJson.GetInt(GameJson.Child(GameServer.State, "user_crystal_count"), "rupy");
				}
			}
		}

		/// <summary>The arena screen offers its battle (after the fifth, its rewards).</summary>
		public bool TwoPickReady
		{
			get
			{
				var ui = Object.FindObjectOfType<TwoPickUI>();
				return ui != null && (ui.Step == TwoPickUI.STEP.SCENE_BATTLE_OK || ui.Step == TwoPickUI.STEP.SCENE_RESULT) && !UIManager.GetInstance().IsLocked();
			}
		}

		/// <summary>The arena's battle button.</summary>
		public void TwoPickBattle()
		{
			_resultShown = false;
			var ui = Object.FindObjectOfType<TwoPickUI>();
			var button = (NguiObjs)typeof(TwoPickUI).GetField("BattleBtnObj", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
			Assert.True(UICamera.Click(button.buttons[0].gameObject), "the arena's battle button");
		}

		/// <summary>What a tap on the object's button calls.</summary>
		private static void Tap(object target, string handler, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == handler && m.GetParameters().Length == args.Length);
				if (method != null)
				{
					object result = method.Invoke(target, args);
					if (result is IEnumerator routine && target is MonoBehaviour behaviour)
					{
						behaviour.StartCoroutine(routine);
					}
					return;
				}
			}
			throw new MissingMethodException(target.GetType().Name, handler);
		}
	}
}
