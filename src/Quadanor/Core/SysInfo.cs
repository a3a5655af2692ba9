using UnityEngine;

namespace Quadanor.Core
{
	public static class SysInfo
	{
		/// <summary>
		/// Try to detect high-end devices like pc or ios.
		/// </summary>
		/// <returns>True if so, otherwise false.</returns>
		public static bool IsHiEndDevice()
		{
			// Starts true and is only ever cleared; each failed check lowers the result.
			bool res = true;

			int osVersion;

			string operatingSystem = SystemInfo.operatingSystem;

			try
			{
				// The OS version is read from the first two characters after the first dash, e.g.
				// "...-21..." gives 21.
				string[] parts = operatingSystem.Split('-');
				osVersion = System.Convert.ToInt16(parts[1].Substring(0, 2));
			}
			catch
			{
				// When parsing fails the version is treated as 21, so only the shader level and
				// core count decide.
				osVersion = 21;
			}

			if (SystemInfo.graphicsShaderLevel < 35 || osVersion < 21)
			{
				res = false;
			}

			// Fewer than 8 logical cores always rules the device out, whatever the other checks
			// gave.
			if (SystemInfo.processorCount < 8)
			{
				res = false;
			}

			return res;

		}
	}
}
