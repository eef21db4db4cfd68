using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// SolraLio keeps its state in static fields, as a game has one session.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelbeTix.Tests
{
	// Starts the server stand-in on a free port, with a basePath.txt pointing at it in the game's data folder, and initialises.
	public abstract class ServerTest : IDisposable
	{
		protected readonly Stubs.MuseServer server;
		protected readonly string baseUrl;

		protected ServerTest() {
			int port = FreePort();
			baseUrl = "http://127.0.0.1:" + port + "/";
			server = new Stubs.MuseServer(port);
			server.Start();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.dataPath = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Application.dataPath + "/basePath.txt", baseUrl);
			SolraLio.NullUser();
			Assert.True(SolraLio.InitializeHandler(MuseResponse.Handle(SolraLio.Initialize("test-api-key", "test-secret"))));
		}

		public static int FreePort() {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		protected static MuseUser Login(string name, string password = "password") {
			Assert.True(SolraLio.LoginHandler(MuseResponse.Handle(SolraLio.Login(name, password))));
			return SolraLio.User;
		}

		// What the action writes to standard output: the page's calls, and the server's log of each request.
		protected static string Output(Action action) {
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try {
				action();
			} finally {
				Console.SetOut(console);
			}
			return output.ToString();
		}

		public void Dispose() {
			server.Stop();
			SolraLio.NullUser();
			Directory.Delete(Application.dataPath, true);
		}
	}
}
