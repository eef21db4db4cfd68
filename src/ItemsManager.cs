/*
 * Builds inventory requests and opens web purchase pages through the hosting page's JavaScript.
 */
using UnityEngine;

namespace MelbeTix
{
	public class ItemsManager
	{
		public ItemsManager ()
		{
		}
		
		public static WWW IsPurchased(int itemId) {
			MuseRequest req = new MuseRequest("inventory/isPurchased.do");
			req.AddField("itemId", itemId);
			return req.Send();
		}
		
		/// <summary>
		/// Returns true only for a successful response whose result parses as true; Boolean.Parse
		/// throws on any other text.
		/// </summary>
		public static bool IsPurchasedHandler(MuseResponse response) {
			if (response != null && response.Success && response.GetResultAsBoolean())
				return true;
			return false;
		}

		public static WWW GetGameItems () {
			MuseRequest req = new MuseRequest("inventory/getGameItems.do");
			return req.Send();
		}
		
		// Call this method to trigger the full version web purchase page.
		public static void PurchaseFullVersion() {
			// Has no effect on platforms other than the web player.
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
				Application.ExternalEval("purchaseFullVersion()");
		}
		
		// Call this method to trigger the item web purchase page.
		public static void PurchaseItem(int itemId) {
			// itemId is an int, so the script text reads like "purchaseItem(42)".
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
				Application.ExternalEval("purchaseItem(" + itemId + ")");
		}
		
	}
}
