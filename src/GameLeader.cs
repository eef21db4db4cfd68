/*
 * Holds one leaderboard entry: an id, a summed score, a win count and the user. The setters are
 * private and nothing in the class calls them, so other code can only read these values.
 */
using UnityEngine;

namespace MelbeTix
{
	public class GameLeader
	{
		private long id;
		private float scoreSum;
		private int winSum;
		private MuseUser user;
		
		public GameLeader ()
		{
		}
		
		public long Id {
			get {
				return this.id;
			}
			private set {
				id = value;
			}
		}
		
		public float ScoreSum {
			get {
				return this.scoreSum;
			}
			private set {
				scoreSum = value;
			}
		}
		
		public int WinSum {
			get {
				return this.winSum;
			}
			private set {
				winSum = value;
			}
		}
		
		public MuseUser User {
			get {
				return this.user;
			}
			private set {
				user = value;
			}
		}

	}
}
