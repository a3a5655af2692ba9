using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quadanor.Core.Saver;
using UnityEngine.Events;

namespace Quadanor.Core.User
{
	public static class ProfilesManager
	{
		private static UnityEvent m_onCurrentProfileChanged;

		private static ProfilesContainer m_usersContainer;

		private static Profile m_currentUser;

		private static string m_savingPath;

		private static string m_savingUserProfilesName;

		private static string m_savingLastActiveUserName;

		/// <summary>
		/// Runs once, on first use; the profile list is loaded from storage before any member
		/// works.
		/// </summary>
		static ProfilesManager()
		{
			m_savingPath = "User";
			m_savingUserProfilesName = "Profiles";
			m_savingLastActiveUserName = "LastActiveUser";

			if (m_usersContainer == null)
			{
				m_usersContainer = MetaSerializer.DeserializeFromJson<ProfilesContainer>(m_savingPath, m_savingUserProfilesName) as ProfilesContainer;

				// A missing or unreadable save falls back to an empty container, so
				// m_usersContainer is never null afterwards.
				if (m_usersContainer == null)
				{
					m_usersContainer = new ProfilesContainer();
				}
			}
		}

		/// <summary>
		/// Created lazily, so subscribers may attach before any profile is set.
		/// </summary>
		public static UnityEvent OnCurrentProfileChanged
		{
			get
			{
				if (m_onCurrentProfileChanged == null)
				{
					m_onCurrentProfileChanged = new UnityEvent();
				}

				return m_onCurrentProfileChanged;
			}
		}

		/// <summary>
		/// Set and get current user.
		/// </summary>
		private static Profile currentUser
		{
			get
			{
				return m_currentUser;
			}

			set
			{
				// Reference comparison: the event fires only when a different instance is
				// assigned, and never on a repeat assignment.
				if (m_currentUser != value)
				{
					m_currentUser = value;

					// notify subscribers
					OnCurrentProfileChanged.Invoke();
				}
			}
		}

		/// <summary>
		/// Creates a new user based on user name and give a unique ID.
		/// </summary>
		public static Profile CreateUser(string userName)
		{
			Profile user = new Profile(userName);
			// Names are not checked for duplicates here; call IsUserNameTaken first if they must
			// be unique.
			m_usersContainer.Users.Add(user);

			// Every creation writes the whole list straight to storage.
			SaveUsers();

			return user;
		}

		/// <summary>
		/// Check if the typed username is already taken.
		/// </summary>
		public static bool IsUserNameTaken(string userName)
		{
			// Case-sensitive exact match; a stored profile with a null UserName would throw here.
			var profile = m_usersContainer.Users.FirstOrDefault(x => x.UserName.Equals(userName));

			return profile != null;
		}

		/// <summary>
		/// Deletes the given user, clearing it as current user if needed.
		/// </summary>
		public static void DeleteUser(Profile profile)
		{
			// GetCurrentUser may load the last active user from storage, so a deletion can clear a
			// profile that was saved but not yet loaded.
			if (GetCurrentUser() == profile)
			{
				currentUser = null;

				// The saved last active user is overwritten with null, so it is not restored on
				// the next start.
				MetaSerializer.SerializeToJson(null,
					Path: m_savingPath,
					ComponentName: m_savingLastActiveUserName);
			}

			// Contains and Remove use reference equality, so the profile must be the instance held
			// in the list.
			if (m_usersContainer.Users.Contains(profile))
			{
				m_usersContainer.Users.Remove(profile);
				SaveUsers();
			}
		}

		/// <summary>
		/// Sets a user as the current by holding the instance in static variable.
		/// </summary>
		public static void SetCurrentUser(Profile profile)
		{
			// A null argument is ignored; use DeleteUser to clear the current user.
			if (profile != null)
			{
				currentUser = profile;

				// save last active user
				MetaSerializer.SerializeToJson(currentUser,
					Path: m_savingPath,
					ComponentName: m_savingLastActiveUserName);
			}
		}

		/// <summary>
		/// Gets the current user by holding the instance in static variable.
		/// </summary>
		public static Profile GetCurrentUser()
		{
			// Lazily restores the last active user from storage the first time it is asked for.
			if (currentUser == null)
			{
				// The restored profile is a new instance, so the list's entry with its ID is used,
				// and reference comparisons against list entries hold for it.
				var lastActiveUser = MetaSerializer.DeserializeFromJson<Profile>(
					Path: m_savingPath, ComponentName: m_savingLastActiveUserName) as Profile;

				if (lastActiveUser != null)
				{
					currentUser = m_usersContainer.Users.FirstOrDefault(x => x.UserID == lastActiveUser.UserID) ?? lastActiveUser;
				}
			}

			return currentUser;
		}

		/// <summary>
		/// Returns the live list; changes made through it are not saved until the next SaveUsers
		/// call.
		/// </summary>
		public static List<Profile> GetUsersList()
		{
			return m_usersContainer.Users;
		}

		/// <summary>
		/// Remove all users
		/// </summary>
		public static void DeleteAllUsers()
		{
			// remove users container
			MetaSerializer.Delete(Path: m_savingPath, ComponentName: m_savingUserProfilesName);

			// and the last active user
			MetaSerializer.Delete(Path: m_savingPath, ComponentName: m_savingLastActiveUserName);

			// and the users held in memory
			m_usersContainer.Users.Clear();
			currentUser = null;
		}

		/// <summary>
		/// Saves all the users that we have.
		/// </summary>
		static void SaveUsers()
		{
			MetaSerializer.SerializeToJson(m_usersContainer, m_savingPath, m_savingUserProfilesName);
		}
	}
}
