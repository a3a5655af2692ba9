/*
 * A static pass-through that forwards a versioned asset bundle request, with its completion and
 * progress callbacks, to AssetBundleManager.
 */
using Quadanor.Core.WebServices;
using UnityEngine;

namespace Quadanor.Core.Bridge
{
    public static class AssetBundleHandler  {

        public static void Request(string name, int version, System.Action<string, AssetBundle> callback, System.Action<string, float, ulong> progressCallback)
        {
            AssetBundleManager.GetAssetBundle(name, version, callback, progressCallback);
        }

    }
}
