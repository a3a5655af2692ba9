/*
 * Reads and writes JSON files named after a component under a per-game data root. Each path is
 * built from DataFolder, the caller's subpath and ComponentName plus ".json"; for example, Path
 * "a/b" with ComponentName "X" gives DataFolder + "/a/b/X.json". Read failures become null or an
 * empty string instead of exceptions. Callers such as PlayerReactStack.ifSaved treat that result
 * as "no save".
 */
using System;
using System.IO;
using UnityEngine;

namespace Quadanor.Core.Saver
{
	public static class MetaSerializer
	{
        private static string dataFolder = "/MetaData";
        private static string saveFolder = "/My Games/Quadanor/RiddLord";

		/// <summary>
		/// Cached on first access from Application.persistentDataPath.
		/// </summary>
		static string m_dataFolder;
		public static string DataFolder
		{
			get { return GetDataFolder(); }
		}
        public static string DocumentsFolder
        {
            // Alternative roots under the user's Documents folder and the project's Assets folder;
            // the read and write methods below use DataFolder only.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + saveFolder + dataFolder; }
        }
        public static string DataFolderLocal
        {
            get { return "Assets" + dataFolder; }
        }
		public static string GetDataFolder()
		{
			if (string.IsNullOrEmpty(m_dataFolder))
				m_dataFolder = Application.persistentDataPath + dataFolder;
			return m_dataFolder;
		}
		public static void Delete(string Path, string ComponentName)
		{
			string filePatch = string.Empty;
			filePatch = DataFolder + "/" + Path + "/" + ComponentName + ".json";

			if (File.Exists(filePatch))
				File.Delete(filePatch);
		}
		public static void SerializeToJson(object obj, string Path, string ComponentName)
		{
			string filePatch = string.Empty;
			string directoryPatch = string.Empty;
			filePatch = DataFolder + "/" + Path + "/" + ComponentName + ".json";
			directoryPatch = DataFolder + "/" + Path;

			// JsonUtility writes only public serializable fields.
			string json = JsonUtility.ToJson(obj);

			// Creates every missing folder along the path; WriteAllText then overwrites any
			// existing file.
			Directory.CreateDirectory(directoryPatch);
			File.WriteAllText(filePatch, json);
			Debug.Log("!!!!!!!!!!!" + directoryPatch);
		}

		public static object DeserializeFromJson<T>(string Path, string ComponentName)
		{
			string result;
			string filePatch = string.Empty;
			filePatch = DataFolder + "/" + Path + "/" + ComponentName + ".json";

			// Any read error, such as a missing file or folder, returns null; callers cast the
			// object result to T.
			try
			{
				result = File.ReadAllText(filePatch);
			}
			catch (Exception) { return null; }
			return JsonUtility.FromJson<T>(result);
		}
		public static string GetJson(string Path, string ComponentName)
		{
			string result;
			string filePatch = string.Empty;
			filePatch = DataFolder + "/" + Path + "/" + ComponentName + ".json";

			try
			{
				result = File.ReadAllText(filePatch);
			}
			catch (Exception)
			{
				result = string.Empty;
			}
			return result;
		}
	}
}
