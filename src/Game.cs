/*
 * Holds the game record that SolraLio.InitializeHandler imports from the init result: ids, names,
 * web URL, version, purchase flag and items.
 */
namespace MelbeTix
{
	public class Game
	{
		/// <summary>
		/// channelId is sent by ChatManager when joining game chat, and title names the app in chat
		/// and session requests.
		/// </summary>
		private int id, channelId;
		private string name, title, webUrl;
		private double standaloneVersion;
		private MuseItem[] items;
		private bool fullVersionPurchased;
		
		public Game ()
		{
		}

		public int ChannelId {
			get {
				return this.channelId;
			}
			set {
				channelId = value;
			}
		}

		public bool FullVersionPurchased {
			get {
				return this.fullVersionPurchased;
			}
			set {
				fullVersionPurchased = value;
			}
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				id = value;
			}
		}

		public MuseItem[] Items {
			get {
				return this.items;
			}
			set {
				items = value;
			}
		}

		public string Name {
			get {
				return this.name;
			}
			set {
				name = value;
			}
		}

		public string Title {
			get {
				return this.title;
			}
			set {
				title = value;
			}
		}

		public string WebUrl {
			get {
				return this.webUrl;
			}
			set {
				webUrl = value;
			}
		}

		public double StandaloneVersion {
			get {
				return this.standaloneVersion;
			}
			set {
				standaloneVersion = value;
			}
		}
		
		/// <summary>
		/// A null items array is treated as empty. Every item ends with a comma, so one purchased
		/// item 3 named Sword gives "items=[3:Sword-PURCHASED,]".
		/// </summary>
		public override string ToString() {
			string r = "id="+ id + ",name=" + name + ",title=" + title + ",url=" + webUrl + ",channelId=" + channelId
				+ ",standaloneVersion=" + standaloneVersion + ",fullVersionPurchased=" + fullVersionPurchased + ",items=[";
			foreach (MuseItem item in items ?? new MuseItem[0]) {
				r += item.Id + ":" + item.Name + ((item.Purchased) ? "-PURCHASED" : "") + ",";
			}
			r += "]";
			
			return r;
		}
	}
}
