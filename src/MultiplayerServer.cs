/*
 * Holds a server's name, IP address and port. SystemSetting.Servers keeps an array of these, and
 * ToString prints all three as comma-separated key=value pairs.
 */
using UnityEngine;

namespace MelbeTix
{
	public class MultiplayerServer
	{
		private string name;
		private string ip;
		private int port;
		
		public MultiplayerServer ()
		{
		}

		public string Name {
			get {
				return this.name;
			}
			set {
				name = value;
			}
		}

		public string Ip {
			get {
				return this.ip;
			}
			set {
				ip = value;
			}
		}

		public int Port {
			get {
				return this.port;
			}
			set {
				port = value;
			}
		}
		
		public override string ToString() {
			return "name=" + name + ",ip=" + ip + ",port=" + port;
		}
		
	}
}
