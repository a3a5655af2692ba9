using System;
using UnityEngine;

namespace Quadanor.Core.WebServices
{
	/// <summary>
	/// Base class for all responses.
	/// </summary>
	[Serializable]
	public class BaseResponse
	{
	}
}
