/*
 * Holds one score entry, a name and a float score, which ScoresManager imports from JSON.
 */
using UnityEngine;

namespace MelbeTix
{
	public class Gamer
	{
		
		private string name;
		private float score;
		
		public Gamer ()
		{
		}
		
		public string Name {
			get {
				return this.name;
			}
			private set {
				name = value;
			}
		}
		
		public float Score {
			get {
				return this.score;
			}
			private set {
				score = value;
			}
		}

	}
}
