/*
 * Routes web API responses to callers by response type. A request registers a callback under its
 * response class and sends a GET through WebRequest. The completion handler parses the JSON and
 * runs every callback waiting on that type once. All callbacks live in one static dictionary, so
 * two pending requests of one type share a list, and both callbacks run when the first response
 * arrives.
 */
using System;
using System.Collections.Generic;
using Quadanor.Riddlord.Web;
using UnityEngine;

namespace Quadanor.Core.WebServices
{
	public static class ApiWrapper
	{
		#region Private Variables

		/// <summary>
		/// Maps each response type to its pending callbacks; once a list is added it stays in the
		/// dictionary, even when empty.
		/// </summary>
		private static Dictionary<Type, List<Action<BaseResponse>>> m_callbacks = new Dictionary<Type, List<Action<BaseResponse>>>();

		// Method names
		private const string METHOD_GET_APP_DATA = "GetAppData";

		#endregion

		#region Manage callbacks

		private static void AddCallback<T>(Action<T> callback) where T : BaseResponse
		{
			Type type = typeof(T);

			// The wrapper casts back to T, which holds because InvokeCallbacks<T> only runs the
			// list keyed by typeof(T).
			Action<BaseResponse> action = (x) =>
			{
				callback((T)x);
			};

			if (!m_callbacks.ContainsKey(type))
			{
				m_callbacks.Add(type, new List<Action<BaseResponse>>());
			}

			m_callbacks[type].Add(action);
		}

		private static void RemoveCallback<T>(Action<T> callback) where T : BaseResponse
		{
			Type type = typeof(T);

			Action<BaseResponse> action = (Action<BaseResponse>)((object)callback);

			if (m_callbacks.ContainsKey(type))
			{
				if (m_callbacks[type].Contains(action))
				{
					m_callbacks[type].Remove(action);
				}
			}
		}

		private static void RemoveCallbacks<T>(T response) where T : BaseResponse
		{
			Type type = typeof(T);

			if (m_callbacks.ContainsKey(type))
			{
				m_callbacks[type].Clear();
			}
		}

		private static void InvokeCallbacks<T>(T response) where T : BaseResponse
		{
			// typeof(T) is the compile-time type of the argument, so the response is matched by
			// the type it was parsed as.
			Type type = typeof(T);

			if (m_callbacks.ContainsKey(type))
			{
				List<Action<BaseResponse>> list = m_callbacks[type];

				if (list != null)
				{
					// Each callback is removed before it runs, from a copy of the list, so a callback
					// may request again; the callbacks it adds wait for the next response.
					foreach (Action<BaseResponse> item in list.ToArray())
					{
						list.Remove(item);
						item(response);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// The callback is registered before the request is sent, so it is in place however soon
		/// the completion handler runs.
		/// </summary>
		public static void RequestAppData(Action<AppDataResponse> callback)
		{
			AddCallback<AppDataResponse>(callback);
			WebRequest.GET(METHOD_GET_APP_DATA, OnAppDataRequestComplete);
		}

		private static void OnAppDataRequestComplete(string response)
		{
			Debug.Log("Response" + response);
			AppDataResponse appData = JsonUtility.FromJson<AppDataResponse>(response);

			// Each callback registered when the response arrives runs once.
			InvokeCallbacks(appData);
		}
	}
}
