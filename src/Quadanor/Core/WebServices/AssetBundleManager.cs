using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Utility class that will help to manage and hold the AssetBundle references.
    /// </summary>
    public static class AssetBundleManager
    {
        private class AssetBundleReference
        {
            public AssetBundle AssetBundle;
            public string Name;
            public uint Version;

            public AssetBundleReference(string name, uint version, AssetBundle assetBundle)
            {
                this.Name = name;
                this.Version = version;
                this.AssetBundle = assetBundle;
            }
        }

        private static Dictionary<string, AssetBundleReference> m_assetBundleReferences = new Dictionary<string, AssetBundleReference>();
        private static Dictionary<string, Action<string, AssetBundle>> m_activeDownloads = new Dictionary<string, Action<string, AssetBundle>>();

        public static void GetAssetBundle(string name, int version, Action<string, AssetBundle> callback)
        {
            GetAssetBundle(name, version, callback, null);
        }

        public static void GetAssetBundle(string name, int version, Action<string, AssetBundle> callback, Action<string, float, ulong> progressCallback)
        {
            // Values below 1 are only warned about and the request still goes ahead.
            if (version < 1)
            {
                Debug.LogWarning("AssetBundle is not going to be cached because version is less than 1");
            }

            string key = name + "_" + version.ToString();

            // A cached bundle is returned synchronously, inside this call.
            if (m_assetBundleReferences.ContainsKey(key))
            {
                callback(name, m_assetBundleReferences[key].AssetBundle);
            }
            else if (m_activeDownloads.ContainsKey(key))
            {
                // The bundle is already downloading: the callback waits for that download.
                m_activeDownloads[key] += callback;
            }
            else
            {
                m_activeDownloads.Add(key, callback);

                // Negative versions are cast to a large unsigned number here.
                WebRequest.Send(
                    new AssetRequest(name, AssetRequestType.AssetBundle, AssetBundleDownloadComplete, progressCallback)
                    {
                        AssetBundleVersion = (uint)version,
                        Key = key
                    });
            }
        }

        private static void AssetBundleDownloadComplete(AssetRequest request)
        {
            if (request.Status == AssetRequestStatus.Success)
            {
                AssetBundle assetBundle = ((DownloadHandlerAssetBundle)request.ResultData).assetBundle;

                // An existing entry is kept and the newly loaded bundle is not stored.
                if (!m_assetBundleReferences.ContainsKey(request.Key))
                {
                    m_assetBundleReferences.Add(request.Key, new AssetBundleReference(request.Name, request.AssetBundleVersion, assetBundle));
                }

                if (m_activeDownloads.ContainsKey(request.Key))
                {
                    // The entry is removed before the callbacks run, so they may request the
                    // bundle again.
                    Action<string, AssetBundle> callback = m_activeDownloads[request.Key];
                    m_activeDownloads.Remove(request.Key);
                    callback(request.Name, assetBundle);
                }
            }
            else
            {
                // On failure nothing is cached and the waiting callers get a null bundle.
                if (m_activeDownloads.ContainsKey(request.Key))
                {
                    Action<string, AssetBundle> callback = m_activeDownloads[request.Key];
                    m_activeDownloads.Remove(request.Key);
                    callback(request.Name, null);
                }
            }
        }

        /// <summary>
        /// Unloads a particular asset bundle from memory.
        /// Usefull if you have to unload assetbundles from memory manually for memory management.
        /// </summary>
        /// <param name="name">AssetBundle Name</param>
        /// <param name="version">AssetBundle version</param>
        /// <param name="allObjects">Whether objects loaded from the bundle are unloaded too</param>
        public static void Unload(string name, uint version, bool allObjects)
        {
            // Builds the same key as GetAssetBundle, so the version must match the one used to
            // load the bundle.
            string key = name + "_" + version.ToString();

            AssetBundleReference reference;
            if (m_assetBundleReferences.TryGetValue(key, out reference))
            {
                // With allObjects true, objects already loaded from the bundle are destroyed as
                // well.
                reference.AssetBundle.Unload(allObjects);
                reference.AssetBundle = null;
                m_assetBundleReferences.Remove(key);
            }
        }
    }
}
