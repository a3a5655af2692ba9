/*
 * Serializable wrapper holding the profile list, which starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Quadanor.Core.User
{
	[Serializable]
	public class ProfilesContainer
	{
		public List<Profile> Users;

		public ProfilesContainer()
		{
			Users = new List<Profile>();
		}
	}
}
