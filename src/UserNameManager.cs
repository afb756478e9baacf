/*
 * Stores the display name in PlayerPrefs; the first read with no saved name creates a random
 * "Player_" name and saves it, so later reads return the same one.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class UserNameManager : MonoBehaviour
	{
		private const string UserNameKey = "UserName";

		public static string UserName
		{
			get
			{
				var username = PlayerPrefs.GetString(UserNameKey, null);
				if (string.IsNullOrEmpty(username))
				{
					username = CreateRandomUserName();
					UserName = username;
				}

				return username;
			}
			set
			{
				PlayerPrefs.SetString(UserNameKey, value);
				PlayerPrefs.Save();
			}
		}

		private static string CreateRandomUserName()
		{
			// The int upper bound is exclusive, so the number always has ten digits.
			return "Player_" + Random.Range(1000000000, int.MaxValue);
		}
	}
}
