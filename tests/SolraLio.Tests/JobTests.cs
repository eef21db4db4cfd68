using System.Collections;
using System.Linq;
using Jayrock.Json.Conversion;
using UnityEngine;
using Xunit;

namespace MelbeTix.Tests
{
	public class JobTests : ServerTest
	{
		[Fact]
		public void FriendsAndFollowers() {
			// With no user signed in yet, each call gives null, and the handler gives null for a
			// null answer.
			Assert.Null(SolraLio.MakeFriend(1));
			Assert.Null(SolraLio.IsFriend(1));
			Assert.Null(SolraLio.GetFriends());
			Assert.Null(SolraLio.GetFollowers());
			Assert.Null(SolraLio.GetFriendsHandler(null));

			// Bob signs up first with id 1 and alice with id 2; the second login leaves alice
			// signed in for the calls below.
			long bob = Login("bob").Id;
			long alice = Login("alice").Id;
			Assert.False(SolraLio.IsFriendHandler(MuseResponse.Handle(SolraLio.IsFriend(bob))));
			Assert.True(SolraLio.MakeFriendHandler(MuseResponse.Handle(SolraLio.MakeFriend(bob))));
			Assert.False(SolraLio.MakeFriendHandler(MuseResponse.Handle(SolraLio.MakeFriend(99))));
			Assert.True(SolraLio.IsFriendHandler(MuseResponse.Handle(SolraLio.IsFriend(bob))));
			Assert.Equal("bob", ((MuseUser) Assert.Single(SolraLio.GetFriendsHandler(MuseResponse.Handle(SolraLio.GetFriends())))).Name);

			Login("bob");
			Assert.Equal(alice, ((MuseUser) Assert.Single(SolraLio.GetFollowersHandler(MuseResponse.Handle(SolraLio.GetFollowers())))).Id);
			Assert.Empty(SolraLio.GetFriendsHandler(MuseResponse.Handle(SolraLio.GetFriends())));
		}

		[Fact]
		public void ScoresAreSavedUpdatedAndListedBestFirst() {
			Login("alice");
			Assert.True(MuseResponse.Handle(ScoresManager.Save(120, 1)).Success);
			Assert.True(MuseResponse.Handle(ScoresManager.Save(3000000000L, 90, 1)).Success);
			MuseResponse saved = MuseResponse.Handle(ScoresManager.Save(0, 60, 1, "win"));
			Assert.True(MuseResponse.Handle(ScoresManager.Update(saved.GetResultAsInteger(), 200, "win")).Success);
			Login("bob");
			ScoresManager.Save(150, 1);

			// Best first across all users at level 1: 200, 150, 120, 90, with 60 gone after the
			// update.
			ArrayList top = ScoresManager.GetGamersHandler(MuseResponse.Handle(ScoresManager.GetTop10(1)));
			Assert.Equal(new[] { "alice 200", "bob 150", "alice 120", "alice 90" }, top.Cast<Gamer>().Select(gamer => gamer.Name + " " + gamer.Score));
			// GetMyTop10 filters by the signed-in user's id, so bob sees only his 150 and alice
			// her three scores.
			Assert.Equal("bob", ((Gamer) Assert.Single(ScoresManager.GetGamersHandler(MuseResponse.Handle(ScoresManager.GetMyTop10(1))))).Name);
			Login("alice");
			Assert.Equal(3, ScoresManager.GetGamersHandler(MuseResponse.Handle(ScoresManager.GetMyTop10(1))).Count);
			Assert.Equal(200, ScoresManager.GetMyTopScoreHandler(MuseResponse.Handle(ScoresManager.GetMyTopScore(1))).Score);
			// Level 2 has no scores, so the handler gives null.
			Assert.Null(ScoresManager.GetMyTopScoreHandler(MuseResponse.Handle(ScoresManager.GetMyTopScore(2))));
		}

		[Fact]
		public void GameLeadersSumEachUsersScores() {
			// Leaders sum every level: alice 100 + 50 = 150 with one win, bob 120 with a lose that
			// is not counted, ordered by sum descending.
			Login("alice");
			ScoresManager.Save(0, 100, 1, "win");
			ScoresManager.Save(50, 2);
			Login("bob");
			ScoresManager.Save(0, 120, 1, "lose");

			GameLeader[] leaders = (GameLeader[]) JsonConvert.Import(typeof(GameLeader[]), MuseResponse.Handle(ScoresManager.GetGameLeaders()).Result);
			Assert.Equal(new[] { "alice 150 1", "bob 120 0" }, leaders.Select(leader => leader.User.Name + " " + leader.ScoreSum + " " + leader.WinSum));
			Assert.Single(MuseResponse.Handle(ScoresManager.GetGameLeaders("Weekly", "numeric", 1)).getResultAsArray());
		}

		[Fact]
		public void ItemsAreUnpaidUntilPurchased() {
			Assert.Equal(2, MuseResponse.Handle(ItemsManager.GetGameItems()).getResultAsArray().Count);
			Assert.False(ItemsManager.IsPurchasedHandler(MuseResponse.Handle(ItemsManager.IsPurchased(1))));
			server.Purchase(1);
			Assert.True(ItemsManager.IsPurchasedHandler(MuseResponse.Handle(ItemsManager.IsPurchased(1))));
		}

		/// <summary>
		/// Turns a chat answer into "channel members" text, such as "game-7-3 1".
		/// </summary>
		private static string Channel(WWW executed) {
			IDictionary answer = MuseResponse.Handle(executed).getResultAsDictionary();
			return answer["channel"] + " " + answer["members"];
		}

		[Fact]
		public void ChatChannelsKeepTheirMembers() {
			long bob = Login("bob").Id;
			long alice = Login("alice").Id;
			Assert.Equal("game-7-0 1", Channel(ChatManager.JoinChat()));
			Assert.Equal("game-7-3 1", Channel(ChatManager.JoinGameChat(3)));
			// Joining a group channel adds its owner too, so bob and alice make two members.
			Assert.Equal("group-" + bob + " 2", Channel(ChatManager.JoinChannel(bob, alice)));
			// Owner 0 leads to the game chat game-7-0, where alice already is, so the member set
			// stays at one.
			Assert.Equal("game-7-0 1", Channel(ChatManager.JoinChannel(0, alice)));
			Assert.Equal("game-7-0 0", Channel(ChatManager.RemoveUser(alice, 0)));
		}

		[Fact]
		public void WebPlayerPageCalls() {
			MuseBehaviour behaviour = new MuseBehaviour { name = "Launcher" };
			// The URL defaults to the game info's webUrl; SpecifiedWebUrl is static, so it is
			// cleared before later tests see the override.
			Assert.Equal(baseUrl + "game/1", SolraLio.getGameUrl());
			behaviour.SetGameUrl("http://games.example/race");
			Assert.Equal("http://games.example/race", SolraLio.getGameUrl());
			SolraLio.SpecifiedWebUrl = null;

			System.Action pageCalls = () => {
				behaviour.InitializePage();
				ItemsManager.PurchaseFullVersion();
				ItemsManager.PurchaseItem(2);
			};
			// On LinuxPlayer the page calls print nothing; on a web player each prints name(args)
			// on its own line, and no server log lines appear because these calls send no request.
			Assert.Empty(Output(pageCalls));
			Application.platform = RuntimePlatform.OSXWebPlayer;
			Assert.Equal("initializeGame(\"Launcher\")\npurchaseFullVersion()\npurchaseItem(2)\n", Output(pageCalls));

			// FocusInputBoxIfEnter acts only on a Return key-down and then marks the event used.
			Event.current = new Event { type = EventType.KeyDown, keyCode = KeyCode.None };
			Assert.Empty(Output(ChatManager.FocusInputBoxIfEnter));
			Event.current.keyCode = KeyCode.Return;
			Assert.Equal("mesa.chat.Client.focusInputBox()\n", Output(ChatManager.FocusInputBoxIfEnter));
			Assert.Equal(EventType.Used, Event.current.type);
		}

		[Fact]
		public void SendAndWaitGivesAnswerTextWithAccumulatedField() {
			MuseRequest request = new MuseRequest("systemSetting/login.do");
			request.Accumulate("userName", "carol");
			request.Accumulate("userName", "dave");
			request.AddField("password", "password");
			Assert.Contains("\"name\":\"carol,dave\"", request.SendAndWait());
		}
	}
}
