/*
 * Holds one item from Game.Items. Id, name and description are set privately, while any code can
 * change Purchased, and Game.ToString marks the purchased items.
 */
namespace MelbeTix
{
	public class MuseItem
	{
		private int id;
		private string name, description;
		private bool purchased;
		
		public MuseItem ()
		{
		}

		public int Id {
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

		public string Description {
			get {
				return this.description;
			}
			private set {
				description = value;
			}
		}

		public bool Purchased {
			get {
				return this.purchased;
			}
			set {
				purchased = value;
			}
		}

	}
}
