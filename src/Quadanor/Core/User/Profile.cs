/*
 * Serializable user record whose ID is a new random GUID string, so two profiles with the same
 * name still differ.
 */
using System;
using UnityEngine;
using Quadanor.Core.Saver;
using UnityEngine.Events;

namespace Quadanor.Core.User
{
	[Serializable]
	public class Profile
	{
		public string UserName;

		public string UserID;

		public Profile(string userName)
		{
			UserName = userName;
			UserID = System.Guid.NewGuid().ToString();
		}
	}
}
