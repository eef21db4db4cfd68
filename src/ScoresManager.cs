/*
 * Builds score and leaderboard requests for the game/ actions and turns their responses into Gamer
 * lists. The caller yields each returned WWW, passes it to MuseResponse.Handle, then to
 * GetGamersHandler or GetMyTopScoreHandler.
 */
using UnityEngine;
using System.Collections;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace MelbeTix
{
	public partial class ScoresManager
	{
		public ScoresManager ()
		{
		}
		
		/// <summary>
		/// gameRoomId is sent only when above 0, and result only when non-null and non-empty, so
		/// Save(score, level) sends just score, level and socialNetwork.
		/// </summary>
		public static WWW Save(long gameRoomId, float score, int level, string result) {
			MuseRequest req = new MuseRequest("game/saveScore.do");
			req.AddField("score", score);
			req.AddField("level", level);
			if (gameRoomId > 0)
				req.AddField("gameRoomId", gameRoomId);
			if (result != null && string.Empty != result)
				req.AddField("result", result);
			req.AddField("socialNetwork", SolraLio.SystemSetting.SocialNetwork);
			
			return req.Send();
		}

		// saveScore with gameRoomid backward compatibility
		public static WWW Save(long gameRoomId, float score, int level)
		{    
		    return Save(gameRoomId, score, level, string.Empty);
		}

		public static WWW Save(float score, int level)
		{
			return Save(0, score, level, string.Empty);
		}
		
		/// <summary>
		/// Unlike Save, result is always added, and a null one reaches the form as an empty string.
		/// gamerId is sent only when above 0.
		/// </summary>
		public static WWW Update(long gamerId, int score,string result) {
			MuseRequest req = new MuseRequest("game/updateGamer.do");
			req.AddField("score", score.ToString());
			req.AddField("result", result);
			if (gamerId > 0)
				req.AddField("gamerId", gamerId);
			
			return req.Send();
		}
		
		// get the top 10 scores with result
		public static WWW GetTop10(int level) {
			MuseRequest req = new MuseRequest("game/getTopGamer.do");
			req.AddField("level", level);
			req.AddField("numOfResults", 10);
			
			return req.Send();
		}
		
		public static WWW GetGameLeaders() {
			return GetGameLeaders("AllTime", "numeric", 25);
		}
		
		/// <summary>
		/// A null reportType or levelType falls back to the same defaults as the overload with no
		/// arguments. SolraLio.Game.Id is read, so a game must already be stored.
		/// </summary>
		public static WWW GetGameLeaders(string reportType, string levelType, int numOfResults) {
			MuseRequest req = new MuseRequest("game/getGameLeaders.do");
			req.AddField("gameId", SolraLio.Game.Id);
			if (reportType == null)
				req.AddField("reportType", "AllTime");
			else
				req.AddField("reportType", reportType);
			if (levelType == null)
				req.AddField("levelType", "numeric");
			else
				req.AddField("levelType", levelType);
			req.AddField("numOfResults", numOfResults);

			return req.Send();
		}
		
		public static WWW GetMyTop10(int level) {
			return GetMyBest(level, 10);
		}
		
		public static WWW GetMyTopScore(int level) {
			return GetMyBest(level, 1);
		}
		
		/// <summary>
		/// Uses the same action as GetTop10 but adds userId, which reads SolraLio.User.Id and so
		/// needs a signed-in user.
		/// </summary>
		private static WWW GetMyBest(int level, int maxResults) {
			MuseRequest req = new MuseRequest("game/getTopGamer.do");
			req.AddField("level", level);
			req.AddField("numOfResults", maxResults);
			req.AddField("userId", SolraLio.User.Id);
			
			return req.Send();
		}
		
		/// <summary>
		/// Returns null for a null or failed response; otherwise imports the result as a JSON array
		/// of Gamer.
		/// </summary>
		public static ArrayList GetGamersHandler(MuseResponse response) {
			if (response == null || !response.Success)
				return null;
			return new ArrayList((Gamer[]) JsonConvert.Import(typeof(Gamer[]), response.Result));
		}
		
		/// <summary>
		/// Returns the first gamer in the list, or null when there is none, which suits
		/// GetMyTopScore's single result.
		/// </summary>
		public static Gamer GetMyTopScoreHandler(MuseResponse response) {
			ArrayList gamers = GetGamersHandler(response);
			if (gamers != null && gamers.Count > 0 && gamers[0] != null) {
				return (Gamer) gamers[0];
			}
			return null;
		}
		
	}
}
