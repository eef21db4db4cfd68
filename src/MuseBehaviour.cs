/*
 * Links a GameObject to the web page: InitializePage sends this object's name to the page's
 * initializeGame, and SetGameUrl stores a URL that SolraLio.getGameUrl returns first.
 */
using UnityEngine;

namespace MelbeTix
{
	public class MuseBehaviour : MonoBehaviour
	{
		public MuseBehaviour ()
		{
		}
		
		public void InitializePage() {
			if (Application.platform == RuntimePlatform.OSXWebPlayer
				|| Application.platform == RuntimePlatform.WindowsWebPlayer)
				Application.ExternalEval("initializeGame(\"" + name + "\")");
		}
		
		public void SetGameUrl(string url) {
			SolraLio.SpecifiedWebUrl = url;
		}
	}
}
