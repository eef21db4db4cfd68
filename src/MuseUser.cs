/*
 * Holds a user's id, name, secret, icon URL and friends. MuseRequest sends Id and Secret with
 * every request once SolraLio.User is set.
 */
using UnityEngine;
using System.Collections;

namespace MelbeTix
{
	public class MuseUser
	{
		public MuseUser ()
		{
		}

		/// <summary>
		/// Starts at -1 and empty strings until filled by JSON import; secret starts null.
		/// </summary>
		private long id = -1;
		private string name = string.Empty, secret;
		private string iconUrl = string.Empty;
		private ArrayList friends = new ArrayList();

		public long Id {
			get {
				return this.id;
			}
			private set {
				id = value;
			}
		}

		public string Name {
			get {
				return this.name;
			}
			private set {
				name = value;
			}
		}
		
		public string Secret {
			get {
				return this.secret;
			}
			private set {
				secret = value;
			}
		}
		
		public string IconUrl {
			get {
				return this.iconUrl;
			}
			private set {
				iconUrl = value;
			}
		}

		public ArrayList Friends {
			get {
				return this.friends;
			}
			set {
				friends = value;
			}
		}

	}
}
