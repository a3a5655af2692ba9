// Stand-in for the engine's asset bundles and bundle cache, written for this project.
// A bundle is a zip; each entry is an asset named by its file name: .unity a scene path, .png/.jpg a Texture2D,
// .mat a Material, .prefab an inactive GameObject, .txt/.json/.asset a TextAsset or (JSON naming "$class") that
// ScriptableObject. Assets are made when first loaded and kept until Unload.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<(string path, byte[] bytes)> m_entries = new List<(string, byte[])>();
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        AssetBundle() { }

        /// <summary>Reads a bundle from zip bytes; null when they are not a zip.</summary>
        internal static AssetBundle FromZip(string name, byte[] bytes)
        {
            var bundle = new AssetBundle { name = name };
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.Name.Length == 0) continue;
                        var data = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(data);
                        bundle.m_entries.Add((entry.FullName, data.ToArray()));
                    }
                }
            }
            catch (InvalidDataException) { return null; }
            return bundle;
        }

        static bool IsScene(string path) { return path.EndsWith(".unity", StringComparison.OrdinalIgnoreCase); }

        /// <summary>The entry paths of the assets (not scenes), lower-case.</summary>
        public string[] GetAllAssetNames() { return m_entries.Where(e => !IsScene(e.path)).Select(e => e.path.ToLowerInvariant()).ToArray(); }

        public string[] GetAllScenePaths() { return m_entries.Where(e => IsScene(e.path)).Select(e => e.path).ToArray(); }

        /// <summary>The first asset of type T whose name (file name without extension) or path matches, ignoring case.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            foreach (var entry in m_entries)
            {
                if (IsScene(entry.path)) continue;
                if (!string.Equals(Path.GetFileNameWithoutExtension(entry.path), name, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(entry.path, name, StringComparison.OrdinalIgnoreCase)) continue;
                if (Load(entry) is T asset) return asset;
            }
            return null;
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

        public Object[] LoadAllAssets(Type type)
        {
            return m_entries.Where(e => !IsScene(e.path)).Select(Load).Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>Frees the bundle; with true the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_loaded.Values) Engine.DestroyNow(o);
            m_loaded.Clear();
            m_entries.Clear();
            m_destroyed = true;
        }

        Object Load((string path, byte[] bytes) entry)
        {
            if (m_loaded.TryGetValue(entry.path, out Object asset) && asset) return asset;
            string fileName = Path.GetFileName(entry.path), assetName = Path.GetFileNameWithoutExtension(entry.path);
            switch (Path.GetExtension(entry.path).ToLowerInvariant())
            {
                case ".png":
                case ".jpg":
                case ".jpeg":
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(entry.bytes);
                    texture.name = assetName;
                    asset = texture;
                    break;
                case ".mat":
                    asset = new Material((Shader)null) { name = assetName };
                    break;
                case ".prefab":
                    var go = new GameObject(assetName);
                    go.SetActiveSilently(false);
                    go.MoveToScene(default);
                    asset = go;
                    break;
                default:
                    try { asset = AssetFiles.Read(fileName, entry.bytes, typeof(Object)); }
                    catch (Newtonsoft.Json.JsonException) { asset = new TextAsset(System.Text.Encoding.UTF8.GetString(entry.bytes)) { bytes = entry.bytes, name = assetName }; }
                    break;
            }
            return m_loaded[entry.path] = asset;
        }
    }

    public static class Caching
    {
        /// <summary>Downloads are not cached in this stand-in, so there is nothing to clear.</summary>
        public static bool ClearCache() { return true; }
    }
}
