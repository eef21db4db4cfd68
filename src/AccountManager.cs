/*
 * Declares an empty class with no fields and a constructor that does nothing.
 */
using UnityEngine;

namespace MelbeTix
{
	public class AccountManager
	{
		public AccountManager ()
		{
		}
	}
}
