/*
 * Server-wide settings, replaced as a whole by SolraLio.InitializeHandler; until then
 * SocialNetwork is "Muse" and Servers is null.
 */
using UnityEngine;

namespace MelbeTix
{
	public class SystemSetting
	{
		private MultiplayerServer[] servers;
		private string socialNetwork = "Muse";
		
		public SystemSetting ()
		{
		}

		public string SocialNetwork {
			get {
				return this.socialNetwork;
			}
			set {
				socialNetwork = value;
			}
		}

		public MultiplayerServer[] Servers {
			get {
				return this.servers;
			}
			set {
				servers = value;
			}
		}

	}
}
