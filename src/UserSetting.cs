/*
 * Holds the user's language, set by SolraLio.SetLanguage or replaced by InitializeHandler.
 */
using UnityEngine;

namespace MelbeTix
{
	public class UserSetting
	{
		
		private CommonLanguage language;
		
		public UserSetting ()
		{
		}

		public CommonLanguage Language {
			get {
				// A new instance holds 0, which is undefined, so it reports English.
				if (System.Enum.IsDefined(typeof(CommonLanguage), language))
					return language;
				return CommonLanguage.English;
			}
			set {
				language = value;
			}
		}

	}
}
