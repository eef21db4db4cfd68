/*
 * Holds the static state every request depends on (base path, API key, user, game, settings) and
 * the calls that fill it. Initialize sets these and returns an init request; its handled response
 * goes to InitializeHandler, which replaces game, settings and user and, when saveSession is on,
 * stores credentials and an encrypted copy of the result in PlayerPrefs. Login and OfflineLogin
 * feed the same handler. The other methods build requests that need this state, and the three
 * Track methods share currentGameSessionId.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Threading;
using System.Globalization;
using Jayrock.Json.Conversion;

namespace MelbeTix
{
	public partial class SolraLio
	{
		public SolraLio ()
		{
		}
		
		/// <summary>
		/// PlayerPrefs keys written by InitializeHandler and read by Initialize and OfflineLogin.
		/// </summary>
		private static string MUSEUSER_ID = "muse_user_id";
		private static string MUSEUSER_SECRET = "muse_user_secret";
		private static string SAVED_GAME_INFO = "saved_game_info";

		/// <summary>
		/// Prefix of every request URL that MuseRequest builds; stays null until Initialize finds
		/// one.
		/// </summary>
		private static string basePath;
		private static string apiKey;
		private static string secret;

		/// <summary>
		/// When true, Initialize sends the stored credentials and InitializeHandler writes them.
		/// </summary>
		private static bool saveSession = true;
		private static bool allowOfflineLogin = true;
		
		private static MuseUser user = null;
		private static Game game = null;
		private static SystemSetting systemSetting = new SystemSetting();
		private static UserSetting userSetting = new UserSetting();
		/// <summary>
		/// Id from TrackGameStartHandler; 0 means no session is open, so TrackGameEnd sends
		/// nothing.
		/// </summary>
		private static int currentGameSessionId = 0;
		
		/// <summary>
		/// Set by MuseBehaviour.SetGameUrl; when non-null, getGameUrl returns it ahead of
		/// Game.WebUrl.
		/// </summary>
		private static string specifiedWebUrl = null;
		
		public static MuseUser User {
			get { return user; }
		}
		
		public static Game Game {
			get { return game; }
		}

		public static SystemSetting SystemSetting {
			get { return systemSetting; }
		}

		public static UserSetting UserSetting {
			get { return userSetting; }
		}

		public static string BasePath {
			get {
				return basePath;
			}
		}

		public static string ApiKey {
			get {
				return apiKey;
			}
		}

		public static string Secret {
			get {
				return secret;
			}
		}

		public static bool SaveSession {
			get {
				return saveSession;
			}
			set {
				saveSession = value;
			}
		}

		public static string SpecifiedWebUrl {
			get {
				return specifiedWebUrl;
			}
			set {
				specifiedWebUrl = value;
			}
		}
		
		public static bool AllowOfflineLogin {
			get {
				return allowOfflineLogin;
			}
			set {
				allowOfflineLogin = value;
			}
		}

		public static string getGameUrl() {
			if (specifiedWebUrl != null)
				return specifiedWebUrl;
			if (game != null)
				return game.WebUrl;
			return null;
		}

		/// <summary>
		/// Must run before any other request, and its WWW must reach InitializeHandler before any
		/// call that reads Game or User.
		/// </summary>
		public static WWW Initialize(string _apiKey, string _secret) {
			// Default setting of Decimal point, to avoid chart failure in multiple language environment
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");			

			apiKey = _apiKey;
			secret = _secret;
			
			if (Application.platform == RuntimePlatform.OSXWebPlayer
				|| Application.platform == RuntimePlatform.WindowsWebPlayer) {
				// Web player: the base path is the page URL up to the "userlib/" segment, so
				// "X/userlib/page" gives "X/". Without that segment, basePath keeps its earlier
				// value.
				int index = Application.absoluteURL.IndexOf("userlib/");
				if (index >= 0) {
					basePath = Application.absoluteURL.Substring(0, index).Trim();
					Debug.Log("web player, load basepath from url = " + basePath);
				}
			}
			else {
				try {
					// Standalone: the base path is the first line of basePath.txt in the data
					// folder, and a missing file is only logged.
					StreamReader reader = new StreamReader(Application.dataPath + "/basePath.txt");
					basePath = reader.ReadLine();
					reader.Close();
					Debug.Log("standalone, load basepath from file = " + basePath);
				} catch (System.Exception ex) {
					Debug.Log(ex);
				}
			}
			
			// Built after apiKey is set because the constructor copies ApiKey. On a first start no
			// user exists yet, so no _user_ fields are sent.
			MuseRequest req = new MuseRequest("systemSetting/initSolraLio.do");
			if (Application.platform == RuntimePlatform.OSXWebPlayer
				|| Application.platform == RuntimePlatform.WindowsWebPlayer)
				req.AddField("webPlayer", "true");
			else if (saveSession && PlayerPrefs.HasKey(MUSEUSER_ID) && PlayerPrefs.HasKey(MUSEUSER_SECRET)) {
				req.AddField("userId", PlayerPrefs.GetString(MUSEUSER_ID));
				req.AddField("userSecret", PlayerPrefs.GetString(MUSEUSER_SECRET));				
			}
			
			return req.Send();
		}
		
		public static WWW Login(string userName, string password) {
			MuseRequest req = new MuseRequest("systemSetting/login.do");
			req.AddField("userName", userName);
			req.AddField("password", password);
			
			return req.Send();
		}
		
		/// <summary>
		/// Each of game, systemSetting, userSetting and user is replaced only when its key is
		/// present, so absent keys keep their earlier values. Returns false only for a null or
		/// failed response; exceptions from the JSON import are not caught here.
		/// </summary>
		public static bool InitializeHandler(MuseResponse response) {
			if (response == null || !response.Success)
				return false;
			IDictionary result = response.getResultAsDictionary();
			if (result["game"] != null)
				game = (Game) JsonConvert.Import(typeof(Game), result["game"].ToString());
			if (result["systemSetting"] != null)
				systemSetting = (SystemSetting) JsonConvert.Import(typeof(SystemSetting), result["systemSetting"].ToString());
			if (result["userSetting"] != null)
				userSetting = (UserSetting) JsonConvert.Import(typeof(UserSetting), result["userSetting"].ToString());
			if (result["user"] != null) {
				user = (MuseUser) JsonConvert.Import(typeof(MuseUser), result["user"].ToString());
				if (saveSession) {
					PlayerPrefs.SetString(MUSEUSER_ID, user.Id.ToString());
					PlayerPrefs.SetString(MUSEUSER_SECRET, user.Secret);
					// Saves the whole result text, encrypted, so OfflineLogin can replay it
					// without a server call.
					PlayerPrefs.SetString(SAVED_GAME_INFO, AES.Encrypt(response.Result));
				}
			}
			return true;
		}
		
		public static bool LoginHandler(MuseResponse response) {
			return InitializeHandler(response);
		}
		
		/// <summary>
		/// Replays the saved result as a successful response through LoginHandler, restoring game,
		/// settings and user. Returns false when allowOfflineLogin is off or Decrypt returns null.
		/// </summary>
		public static bool OfflineLogin() {
			if (allowOfflineLogin) {
				string savedValue = PlayerPrefs.GetString(SAVED_GAME_INFO);
				if (savedValue != null) {
					string decryptedValue = AES.Decrypt(savedValue);
					if (decryptedValue != null) {
						MuseResponse res = new MuseResponse();
						res.Success = true;
						res.Result = decryptedValue;
						
						return LoginHandler(res);
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Clears only the in-memory user: later requests carry no _user_ fields and the friend
		/// calls return null, while the PlayerPrefs entries stay.
		/// </summary>
		public static void NullUser() {
			if (user != null) {
				user = null;
			}
		}
		
		/// <summary>
		/// Reads Game.Title, so a game must be stored first. level is sent only when above 0, and
		/// the other fields describe the device. Pass the handled response to TrackGameStartHandler
		/// to keep the session id.
		/// </summary>
		public static WWW TrackGameStart(string mode, int level) {
			MuseRequest req = new MuseRequest("log/createGameSession.do");
			req.AddField("gameName", Game.Title);
			req.AddField("mode", mode);
			if (level > 0)
				req.AddField("level", level);
			req.AddField("cpuCount", SystemInfo.processorCount);
			req.AddField("cpuName", SystemInfo.processorType);
			req.AddField("memory", SystemInfo.systemMemorySize);
			req.AddField("gpuDeviceVersion", SystemInfo.graphicsDeviceVersion);
			req.AddField("gpuName", SystemInfo.graphicsDeviceName);
			req.AddField("gpuShaderLevel", SystemInfo.graphicsShaderLevel);
			req.AddField("supportsImageFx", SystemInfo.supportsImageEffects.ToString());
			req.AddField("supportsShadows", SystemInfo.supportsShadows.ToString());
			
			return req.Send();
		}
		
		public static void TrackGameStartHandler(MuseResponse response) {
			if (response.Success) {
				currentGameSessionId = response.GetResultAsInteger();
			}
		}

		/// <summary>
		/// The WWW is discarded, so the end request's outcome is never checked; the id is reset at
		/// once, so a second call sends nothing.
		/// </summary>
		public static void TrackGameEnd() {
			if (currentGameSessionId > 0) {
				MuseRequest req = new MuseRequest("log/endGameSession.do");
				req.AddField("id", currentGameSessionId);

				req.Send();

				currentGameSessionId = 0;				
			}
		}
		
		public static WWW ActivateSerialCode(string code, string userName, string password) {
			MuseRequest req = new MuseRequest("systemSetting/activateSerialNumber.do");
			req.AddField("serialCode", code);
			req.AddField("userName", userName);
			req.AddField("password", password);
			// Utils.GetMacAddress returns a fixed string when the native call fails, so a value is
			// always sent.
			req.AddField("macAddress", Utils.GetMacAddress());
			
			return req.Send();
		}
		
		public static WWW ActivateSerialCode(string code, string userName, string password1, string password2) {
			MuseRequest req = new MuseRequest("systemSetting/activateSerialNumber.do");
			req.AddField("serialCode", code);
			req.AddField("userName", userName);
			req.AddField("password1", password1);
			req.AddField("password2", password2);
			req.AddField("macAddress", Utils.GetMacAddress());
			
			return req.Send();
		}
		
		public static WWW ResendSerialNumber(string email) {
			MuseRequest req = new MuseRequest("systemSetting/resendSerialNumber.do");
			req.AddField("email", email);
			
			return req.Send();
		}
		
		/// <summary>
		/// Returns null without a signed-in user, so check the result before yielding it;
		/// GetFollowers, IsFriend and MakeFriend behave the same way.
		/// </summary>
		public static WWW GetFriends() {
			if (User != null) {
				MuseRequest req = new MuseRequest("friend/getFriends.do");

				return req.Send();
			}
			return null;
		}
		
		public static WWW GetFollowers() {
			if (User != null) {
				MuseRequest req = new MuseRequest("friend/getFollowers.do");
				
				return req.Send();
			}
			return null;
		}
		
		/// <summary>
		/// Returns null for a null or failed response; otherwise imports the result as a JSON array
		/// of MuseUser. Followers are parsed the same way.
		/// </summary>
		public static ArrayList GetFriendsHandler(MuseResponse response) {
			if (response == null || !response.Success)
				return null;
			return new ArrayList((MuseUser[]) JsonConvert.Import(typeof(MuseUser[]), response.Result));
		}
		
		public static ArrayList GetFollowersHandler(MuseResponse response) {
			return GetFriendsHandler(response);
		}
		
		public static WWW IsFriend (long targetUserId) {
			if (User != null) {
				MuseRequest req = new MuseRequest("friend/isFriend.do");
				req.AddField("targetUserId", targetUserId);
				return req.Send();
			}
			return null;
		}
		
		public static bool IsFriendHandler(MuseResponse response) {
			if (response != null && response.Success && response.GetResultAsBoolean())
				return true;
			return false;
		}

		public static WWW MakeFriend (long targetUserId) {
			if (User != null) {
				MuseRequest req = new MuseRequest("friend/makeFriend.do");
				req.AddField("targetUserId", targetUserId);
				
				return req.Send();
			}
			return null;
		}
		
		public static bool MakeFriendHandler(MuseResponse response) {
			if (response != null && response.Success)
				return true;
			return false;
		}

		/// <summary>
		/// Updates the local setting before sending, and the request's WWW is discarded. The byte
		/// goes through the int overload, so Korean is sent as "9".
		/// </summary>
		public static void SetLanguage(CommonLanguage language) {
			if (User != null) {
				userSetting.Language = language;
				
				MuseRequest req = new MuseRequest("user/setLanguage.do");
				req.AddField("language", (byte)language);
				req.Send();
			} else {
				Debug.Log("SolraLio.User is null.  Action aborted.");
			}
		}

	}
}
