// Stand-in for the game platform's web server: not the real server, a plain one that lets SolraLio run.
// Its state is in memory, and it answers from what it was sent. Sign-in is a stand-in (a new name signs up),
// the licence server always refuses, and billing answers unpaid unless a test calls Purchase.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace Stubs
{
	public class MuseServer
	{
		public static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			new MuseServer(port).Start();
			Console.WriteLine("MuseServer stand-in listening on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		private class User
		{
			public long Id;
			public string Name, Password, Secret;
			public int Language = 1;
		}

		private class Gamer
		{
			public long Id, UserId, GameRoomId;
			public float Score;
			public int Level;
			public string Result;
		}

		private class Refusal : Exception
		{
			public string Code;

			public Refusal(string code, string message) : base(message) {
				Code = code;
			}
		}

		// The stand-in's own settings: the one game, its items and its multiplayer servers.
		private const int GameId = 1, ChannelId = 7;
		private static readonly (int Id, string Name, string Description)[] Items = { (1, "Extra levels", "Ten more levels"), (2, "Gold car", "A faster car") };
		private static readonly string[] UserActions = { "log/", "user/", "friend/", "chat/", "game/saveScore.do", "game/updateGamer.do" };

		private readonly HttpListener listener = new HttpListener();
		private readonly string baseUrl;
		private readonly List<User> users = new List<User>();
		private readonly List<Gamer> gamers = new List<Gamer>();
		private readonly HashSet<int> openSessions = new HashSet<int>();
		private readonly HashSet<(long, long)> friends = new HashSet<(long, long)>();
		private readonly HashSet<int> purchased = new HashSet<int>();
		private readonly Dictionary<string, HashSet<long>> channels = new Dictionary<string, HashSet<long>>();
		private int lastSessionId;

		public MuseServer(int port) {
			baseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(baseUrl);
		}

		public void Start() {
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop() {
			listener.Close();
		}

		// Billing stand-in: only a test's own call marks an item as paid.
		public void Purchase(int itemId) {
			lock (this)
				purchased.Add(itemId);
		}

		private void Serve() {
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception) {
					return;
				}
				string action = context.Request.Url.AbsolutePath.TrimStart('/');
				NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
				string answer;
				try {
					lock (this)
						answer = JsonConvert.SerializeObject(new { success = true, errorCode = "0", result = Handle(action, form) });
				} catch (Exception e) {
					string code = e is Refusal refusal ? refusal.Code : "400";
					answer = JsonConvert.SerializeObject(new { success = false, errorCode = code, errorMessage = e.Message, result = (object) null });
				}
				Console.WriteLine(action + " " + answer);
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private object Handle(string action, NameValueCollection form) {
			if (string.IsNullOrEmpty(form["_api_key"]))
				throw new Refusal("401", "no _api_key");
			User user = FindUser(form["_user_id"], form["_user_secret"]);
			if (user == null && UserActions.Any(action.StartsWith))
				throw new Refusal("403", "no user signed in");
			switch (action) {
			case "systemSetting/initSolraLio.do":
				return GameInfo(FindUser(form["userId"], form["userSecret"]));
			case "systemSetting/login.do":
				return Login(form["userName"], form["password"]);
			case "systemSetting/activateSerialNumber.do":
				throw new Refusal("410", "licence server stand-in: serial code " + form["serialCode"] + " refused for " + form["macAddress"]);
			case "systemSetting/resendSerialNumber.do":
				throw new Refusal("410", "licence server stand-in: no serial number for " + form["email"]);
			case "log/createGameSession.do":
				openSessions.Add(++lastSessionId);
				return lastSessionId;
			case "log/endGameSession.do":
				if (!openSessions.Remove(int.Parse(form["id"])))
					throw new Refusal("404", "no open game session " + form["id"]);
				return true;
			case "user/setLanguage.do":
				user.Language = int.Parse(form["language"]);
				return true;
			case "game/saveScore.do":
				Gamer gamer = new Gamer { Id = gamers.Count + 1, UserId = user.Id, Score = Number(form["score"]), Level = int.Parse(form["level"]),
					GameRoomId = form["gameRoomId"] == null ? 0 : long.Parse(form["gameRoomId"]), Result = form["result"] };
				gamers.Add(gamer);
				return gamer.Id;
			case "game/updateGamer.do":
				Gamer own = gamers.FirstOrDefault(g => g.Id.ToString() == form["gamerId"] && g.UserId == user.Id);
				if (own == null)
					throw new Refusal("404", "no gamer " + form["gamerId"] + " of this user");
				own.Score = Number(form["score"]);
				own.Result = form["result"];
				return true;
			case "game/getTopGamer.do":
				int level = int.Parse(form["level"]);
				return gamers.Where(g => g.Level == level && (form["userId"] == null || g.UserId.ToString() == form["userId"])).OrderByDescending(g => g.Score).Take(int.Parse(form["numOfResults"]))
					.Select(g => new { name = users.First(u => u.Id == g.UserId).Name, score = g.Score });
			case "game/getGameLeaders.do":
				if (form["gameId"] != GameId.ToString())
					throw new Refusal("404", "no game " + form["gameId"]);
				return gamers.GroupBy(g => g.UserId).Select(scores => new { id = scores.Key, scoreSum = scores.Sum(g => g.Score),
						winSum = scores.Count(g => g.Result == "win"), user = Public(users.First(u => u.Id == scores.Key)) })
					.OrderByDescending(leader => leader.scoreSum).Take(int.Parse(form["numOfResults"]));
			case "friend/makeFriend.do":
				User target = users.FirstOrDefault(u => u.Id.ToString() == form["targetUserId"]);
				if (target == null)
					throw new Refusal("404", "no user " + form["targetUserId"]);
				friends.Add((user.Id, target.Id));
				return true;
			case "friend/isFriend.do":
				return friends.Contains((user.Id, long.Parse(form["targetUserId"])));
			case "friend/getFriends.do":
				return users.Where(u => friends.Contains((user.Id, u.Id))).Select(Public);
			case "friend/getFollowers.do":
				return users.Where(u => friends.Contains((u.Id, user.Id))).Select(Public);
			case "inventory/getGameItems.do":
				return GameItems();
			case "inventory/isPurchased.do":
				return purchased.Contains(int.Parse(form["itemId"]));
			case "chat/joinGameChat.do":
				return Join("game-" + form["channelId"] + "-" + form["lobbyKey"], user.Id);
			case "chat/joinChannel.do":
				Join("group-" + form["ownerId"], long.Parse(form["ownerId"]));
				return Join("group-" + form["ownerId"], long.Parse(form["member"]));
			case "chat/removeUser.do":
				string channel = "game-" + ChannelId + "-" + form["lobbyKey"];
				if (!channels.ContainsKey(channel) || !channels[channel].Remove(long.Parse(form["userId"])))
					throw new Refusal("404", "user " + form["userId"] + " is not in " + channel);
				return Members(channel);
			default:
				throw new Refusal("404", "no action " + action);
			}
		}

		private User FindUser(string id, string secret) {
			return users.FirstOrDefault(u => u.Id.ToString() == id && u.Secret == secret);
		}

		// Sign-in stand-in: a new name signs up with its password.
		private object Login(string name, string password) {
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
				throw new Refusal("400", "userName and password are needed");
			User user = users.FirstOrDefault(u => u.Name == name);
			if (user == null) {
				user = new User { Id = users.Count + 1, Name = name, Password = password, Secret = Guid.NewGuid().ToString("N") };
				users.Add(user);
			} else if (user.Password != password)
				throw new Refusal("403", "wrong password for " + name);
			return GameInfo(user);
		}

		private object GameInfo(User user) {
			Dictionary<string, object> info = new Dictionary<string, object> {
				["game"] = new { id = GameId, channelId = ChannelId, name = "example", title = "Example Game", webUrl = baseUrl + "game/" + GameId,
					standaloneVersion = 1.0, fullVersionPurchased = false, items = GameItems() },
				["systemSetting"] = new { socialNetwork = "Muse", servers = new[] { new { name = "Lobby", ip = "127.0.0.1", port = 9933 } } }
			};
			if (user != null) {
				info["user"] = new { id = user.Id, name = user.Name, secret = user.Secret, iconUrl = "" };
				info["userSetting"] = new { language = user.Language };
			}
			return info;
		}

		private object GameItems() {
			return Items.Select(item => new { id = item.Id, name = item.Name, description = item.Description, purchased = purchased.Contains(item.Id) });
		}

		private object Join(string channel, long member) {
			if (!channels.ContainsKey(channel))
				channels[channel] = new HashSet<long>();
			channels[channel].Add(member);
			return Members(channel);
		}

		private object Members(string channel) {
			return new { channel, members = channels[channel].Count };
		}

		private static object Public(User user) {
			return new { id = user.Id, name = user.Name, iconUrl = "" };
		}

		private static float Number(string text) {
			return float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
