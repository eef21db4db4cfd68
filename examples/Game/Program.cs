// Example game: does a game script's part with SolraLio against the server stand-in that basePath.txt names.
using System;
using MelbeTix;

public static class Program
{
	public static int Main(string[] args) {
		if (args.Length < 4) {
			Console.WriteLine("usage: dotnet run --project examples/Game -- USER PASSWORD SCORE LEVEL");
			return 2;
		}
		// float.Parse and int.Parse read the current culture and throw on text that is not a
		// number, so a bad SCORE or LEVEL stops the run before any request.
		float score = float.Parse(args[2]);
		int level = int.Parse(args[3]);

		if (!SolraLio.InitializeHandler(MuseResponse.Handle(SolraLio.Initialize("example-api-key", "example-secret")))) {
			Console.WriteLine("Initialize failed");
			return 1;
		}
		Console.WriteLine("Initialized: " + SolraLio.Game);

		MuseResponse login = MuseResponse.Handle(SolraLio.Login(args[0], args[1]));
		if (!SolraLio.LoginHandler(login)) {
			// When there is no answer at all, login is null and the line says so instead of
			// reading its error message.
			Console.WriteLine("Login refused: " + (login == null ? "no answer" : login.ErrorMessage));
			return 1;
		}
		Console.WriteLine("Logged in as " + SolraLio.User.Name + " (user id " + SolraLio.User.Id + ")");

		SolraLio.TrackGameStartHandler(MuseResponse.Handle(SolraLio.TrackGameStart("single", level)));
		Console.WriteLine("Game session started");

		MuseResponse saved = MuseResponse.Handle(ScoresManager.Save(score, level));
		// On success the answer's Result holds the gamer id that the server gave the new score.
		Console.WriteLine("Score " + score + " saved: " + (saved != null && saved.Success ? "gamer id " + saved.Result : "refused"));

		Console.WriteLine("Top 10 of level " + level + ":");
		foreach (Gamer gamer in ScoresManager.GetGamersHandler(MuseResponse.Handle(ScoresManager.GetTop10(level))))
			Console.WriteLine("  " + gamer.Name + " " + gamer.Score);

		// TrackGameEnd closes the game session that TrackGameStart opened.
		SolraLio.TrackGameEnd();
		Console.WriteLine("Game session ended");
		return 0;
	}
}
