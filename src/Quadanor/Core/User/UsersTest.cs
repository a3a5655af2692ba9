/*
 * Exercises the profile store on start. It logs the stored users, creates three users and logs
 * each, makes the first listed user current, deletes that user, and logs the current user before
 * and after.
 */
using Quadanor.Core.User;
using UnityEngine;

namespace Quadanor.Core.User
{
	public class UsersTest : MonoBehaviour
	{
		void Start()
		{
			LogUsersListDetailed();

			// Each CreateUser call adds to the shared list and saves it, so users from this run
			// stay in the list alongside any that were loaded earlier.
			var user1 = ProfilesManager.CreateUser("Solaire of Astora");
			LogUser(user1);

			LogUsersList();

			var user2 = ProfilesManager.CreateUser("Artorias the Abysswalker");
			LogUser(user2);

			LogUsersList();

			var user3 = ProfilesManager.CreateUser("Patches the Unbreakable");
			LogUser(user3);

			LogUsersListDetailed();

			var currentUser = ProfilesManager.GetCurrentUser();
			if (currentUser != null)
			{
				Debug.Log("Current user: " + currentUser.UserName);
			}

			// Index 0 is the oldest entry in the list, which can be a user loaded from an earlier
			// save rather than user1.
			var fromList = ProfilesManager.GetUsersList()[0];

			ProfilesManager.SetCurrentUser(fromList);

			currentUser = ProfilesManager.GetCurrentUser();
			if (currentUser != null)
			{
				Debug.Log("Current user: " + currentUser.UserName);
			}

			// Deleting the current user also clears it as current and saves null as the last
			// active user, so the next GetCurrentUser tries to restore from that save.
			ProfilesManager.DeleteUser(currentUser);

			currentUser = ProfilesManager.GetCurrentUser();
			if (currentUser != null)
			{
				Debug.Log("Current user: " + currentUser.UserName);
			}

			// A null user concatenates as an empty string, so this line prints only the label.
			Debug.Log("current user after deleting: " + ProfilesManager.GetCurrentUser());
		}

		void LogUsersList()
		{
			var list = ProfilesManager.GetUsersList();
			if (list != null)
			{
				Debug.Log("Users: " + list.Count);
			}
			else
			{
				Debug.Log("No users");
			}
		}

		void LogUser(Profile user)
		{
			Debug.Log(string.Format("Name: {0}. ID: {1}", user.UserName, user.UserID));
		}

		/// <summary>
		/// Unlike LogUsersList, this logs each user's name and ID rather than just the count.
		/// </summary>
		void LogUsersListDetailed()
		{
			var list = ProfilesManager.GetUsersList();
			if (list != null)
			{
				foreach (var user in list)
				{
					LogUser(user);
				}
			}
			else
			{
				Debug.Log("No users");
			}
		}
	}
}
