/*
 * Defines the language codes sent to the server and reads the machine's MAC address through a
 * native library for serial activation.
 */
using System;
using System.Runtime.InteropServices;
using Debug = UnityEngine.Debug;

namespace MelbeTix
{
	public enum CommonLanguage : byte {
		English = 1,
		French = 2,
		German = 3,
		Spanish = 4,
		Italian = 5,
		Portuguese = 6,
		Chinese = 7,
		Japanese = 8,
		Korean = 9,
		Russian = 10
	};

	public class Utils
	{
		public Utils ()
		{
		}
		
		[DllImport("GetMACAddress", EntryPoint="GetPrimaryMACAddress")]
		private static extern ulong GetPrimaryMACAddress();

		public static string GetMacAddress () {
			try {
				ulong tmpMac = GetPrimaryMACAddress();
				
				// The address sits in the low six bytes, lowest byte first, and the format prints
				// mac6 first. {X} does not pad, so 0x0A shows as "A", and 0x112233445566 gives
				// "11:22:33:44:55:66".
				byte mac1 = (byte) tmpMac; tmpMac >>= 8;
				byte mac2 = (byte) tmpMac; tmpMac >>= 8;
				byte mac3 = (byte) tmpMac; tmpMac >>= 8;
				byte mac4 = (byte) tmpMac; tmpMac >>= 8;
				byte mac5 = (byte) tmpMac; tmpMac >>= 8;
				byte mac6 = (byte) tmpMac;
				
				return string.Format("{5:X}:{4:X}:{3:X}:{2:X}:{1:X}:{0:X}", mac1, mac2, mac3, mac4, mac5, mac6);
			} catch (Exception) {
				return "00:00:00:00:00:00";
			}
		}

	}
}
