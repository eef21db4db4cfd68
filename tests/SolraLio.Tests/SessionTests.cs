using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace MelbeTix.Tests
{
	public class SessionTests : ServerTest
	{
		[Fact]
		public void InitializeFillsGameAndBringsSavedUserBack() {
			Assert.Equal("Example Game", SolraLio.Game.Title);
			Assert.Equal(2, SolraLio.Game.Items.Length);
			Assert.Equal("Muse", SolraLio.SystemSetting.SocialNetwork);
			Assert.Equal("127.0.0.1", SolraLio.SystemSetting.Servers[0].Ip);
			Assert.Null(SolraLio.User);

			long id = Login("alice").Id;
			SolraLio.NullUser();
			Assert.True(SolraLio.InitializeHandler(MuseResponse.Handle(SolraLio.Initialize("test-api-key", "test-secret"))));
			Assert.Equal(id, SolraLio.User.Id);

			// On a web player the base path is taken from the page's absoluteURL without its
			// userlib/game.unity3d tail; nothing listens there, so only BasePath is checked.
			Application.platform = RuntimePlatform.WindowsWebPlayer;
			string elsewhere = "http://127.0.0.1:" + FreePort() + "/";
			Application.absoluteURL = elsewhere + "userlib/game.unity3d";
			SolraLio.Initialize("test-api-key", "test-secret");
			Assert.Equal(elsewhere, SolraLio.BasePath);
		}

		[Fact]
		public void LoginSetsUserAndRefusesWrongPassword() {
			MuseUser alice = Login("alice");
			Assert.Equal("alice", alice.Name);
			Assert.NotEmpty(alice.Secret);
			SolraLio.NullUser();
			Assert.False(SolraLio.LoginHandler(MuseResponse.Handle(SolraLio.Login("alice", "wrong"))));
			Assert.Null(SolraLio.User);
		}

		[Fact]
		public void OfflineLoginBringsSavedUserBackWithoutServer() {
			long id = Login("alice").Id;
			SolraLio.NullUser();
			// With the server stopped, the user saved at login comes back from local data;
			// AllowOfflineLogin is static, so the finally restores it.
			server.Stop();
			Assert.True(SolraLio.OfflineLogin());
			Assert.Equal(id, SolraLio.User.Id);

			SolraLio.NullUser();
			SolraLio.AllowOfflineLogin = false;
			try {
				Assert.False(SolraLio.OfflineLogin());
			} finally {
				SolraLio.AllowOfflineLogin = true;
			}
		}

		[Fact]
		public void GameSessionStartsAndEndsOnce() {
			Login("alice");
			string log = Output(() => {
				SolraLio.TrackGameStartHandler(MuseResponse.Handle(SolraLio.TrackGameStart("race", 2)));
				SolraLio.TrackGameEnd();
				SolraLio.TrackGameEnd();
			});
			Assert.Contains("log/createGameSession.do {\"success\":true", log);
			Assert.Single(Regex.Matches(log, "log/endGameSession.do \\{\"success\":true"));
		}

		[Fact]
		public void SetLanguageIsKeptByServer() {
			Login("alice");
			SolraLio.SetLanguage(CommonLanguage.French);
			Assert.Equal(CommonLanguage.French, SolraLio.UserSetting.Language);
			Login("alice");
			Assert.Equal(CommonLanguage.French, SolraLio.UserSetting.Language);

			SolraLio.NullUser();
			// With no user signed in, SetLanguage sends no request, so nothing is logged, and the
			// local setting stays French.
			Assert.Empty(Output(() => SolraLio.SetLanguage(CommonLanguage.German)));
			Assert.Equal(CommonLanguage.French, SolraLio.UserSetting.Language);
		}

		[Fact]
		public void SerialActivationSendsThisMachinesMacAddressAndIsRefused() {
			// Reads the first non-loopback interface in ordinal order from the Linux /sys tree and
			// writes each byte in upper-case hex without a leading zero, so "0a" becomes "A".
			string device = Directory.GetFileSystemEntries("/sys/class/net").Select(Path.GetFileName).Where(name => name != "lo").Order(StringComparer.Ordinal).First();
			string[] bytes = File.ReadAllText("/sys/class/net/" + device + "/address").Trim().Split(':');
			string mac = string.Join(":", bytes.Select(b => Convert.ToByte(b, 16).ToString("X")));
			Assert.Equal(mac, Utils.GetMacAddress());

			MuseResponse first = MuseResponse.Handle(SolraLio.ActivateSerialCode("CODE-1", "alice", "password"));
			MuseResponse second = MuseResponse.Handle(SolraLio.ActivateSerialCode("CODE-2", "alice", "password", "password"));
			foreach (MuseResponse response in new[] { first, second }) {
				Assert.False(response.Success);
				Assert.EndsWith(" refused for " + mac, response.ErrorMessage);
			}
			Assert.Contains("no serial number for alice@example.org", MuseResponse.Handle(SolraLio.ResendSerialNumber("alice@example.org")).ErrorMessage);
		}
	}
}
