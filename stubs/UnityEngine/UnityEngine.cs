// Stand-in for the Unity engine: only the members that SolraLio calls. WWW posts its form over HTTP
// and is finished when constructed; the web page's calls are written to standard output.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();

		public string url;
		public string error;
		public string data;

		/// <summary>
		/// Blocks until the whole POST answer is in, so the object is finished once constructed,
		/// unlike Unity's WWW, which downloads in the background and is waited on through isDone or
		/// a coroutine.
		/// </summary>
		public WWW(string url, WWWForm form) {
			this.url = url;
			try {
				ByteArrayContent content = new ByteArrayContent(form.data);
				content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
				HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
				data = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode)
					error = (int) response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}

	public class WWWForm
	{
		private StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value) {
			if (fields.Length > 0)
				fields.Append('&');
			fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public byte[] data {
			get { return Encoding.UTF8.GetBytes(this.fields.ToString()); }
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		OSXWebPlayer,
		WindowsWebPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string absoluteURL = "";
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');

		public static void ExternalCall(string functionName, params object[] args) {
			Console.WriteLine(functionName + "(" + string.Join(",", args) + ")");
		}

		public static void ExternalEval(string script) {
			Console.WriteLine(script);
		}
	}

	public static class Debug
	{
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for this process, unlike Unity, which keeps player prefs on
		/// disk between runs.
		/// </summary>
		private static Dictionary<string, string> values = new Dictionary<string, string>();

		public static bool HasKey(string key) {
			return values.ContainsKey(key);
		}

		public static string GetString(string key) {
			return values.TryGetValue(key, out string value) ? value : "";
		}

		public static void SetString(string key, string value) {
			values[key] = value;
		}
	}

	public static class SystemInfo
	{
		public static int processorCount {
			get { return Environment.ProcessorCount; }
		}

		public static string processorType {
			get { return RuntimeInformation.ProcessArchitecture.ToString(); }
		}

		// in megabytes
		public static int systemMemorySize {
			get { return (int) (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); }
		}

		public static string graphicsDeviceName = "None";
		public static string graphicsDeviceVersion = "None";
		public static int graphicsShaderLevel = 0;
		public static bool supportsImageEffects = false;
		public static bool supportsShadows = false;
	}

	public class MonoBehaviour
	{
		public string name = "";
	}

	public enum EventType
	{
		KeyDown,
		Used
	}

	public enum KeyCode
	{
		None = 0,
		Return = 13
	}

	public class Event
	{
		public static Event current;

		public EventType type;
		public KeyCode keyCode;

		public void Use() {
			type = EventType.Used;
		}
	}
}
