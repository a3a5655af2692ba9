/*
 * A keyboard test for runtime asset bundles. Space requests two named bundles at version 1 from
 * AssetBundleManager, and C clears Unity's bundle cache. Each completed bundle is logged asset by
 * asset, then handled by its name. The scene bundle has its scenes loaded. The test bundle has its
 * ScriptableObjects logged as WebEnvironment CDN hosts and its TextAssets logged as text.
 */
using System.IO;
using Quadanor.Core.WebServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.BundleBuilder
{
    public class BundleBuilderDemo : MonoBehaviour
    {
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                string[] runtimeAssetBundles = new string[] { "quadanor.riddlord.demo.scene", "quadanor.riddlord.demo.test" };

                for (int i = 0; i < runtimeAssetBundles.Length; i++)
                {
                    AssetBundleManager.GetAssetBundle(runtimeAssetBundles[i], 1, OnAssetBundleLoadingComplete);
                }
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                Caching.ClearCache();
            }
        }

        private void OnAssetBundleLoadingComplete(string name, AssetBundle assetBundle)
        {
            Debug.Log("AssetBundle loading complete: " + assetBundle.name);

            string[] assetNames = assetBundle.GetAllAssetNames();

            for (int i = 0; i < assetNames.Length; i++)
            {
                // The listing is numbered from 1, so the first asset logs as "Asset 1".
                Debug.Log("Asset " + (i + 1) + ": " + assetNames[i]);
            }

            // The switch keys on the bundle's own name, not the name argument; bundles with any
            // other name are only logged.
            switch (assetBundle.name)
            {
                case "quadanor.riddlord.demo.scene":
                    string[] scenes = assetBundle.GetAllScenePaths();

                    for (int i = 0; i < scenes.Length; i++)
                    {
                        SceneManager.LoadScene(Path.GetFileNameWithoutExtension(scenes[i]));
                    }
                    break;
                case "quadanor.riddlord.demo.test":
                    Object[] scriptableObjects = assetBundle.LoadAllAssets(typeof(ScriptableObject));
                    for(int i = 0; i < scriptableObjects.Length; i++)
                    {
                        // Every ScriptableObject in the test bundle must be a WebEnvironment, or
                        // this cast throws.
                        WebEnvironment test = (WebEnvironment)scriptableObjects[i];
                        Debug.Log("Test scriptable: " + test.GetActiveHostUrl(WebEnvironment.Host.CDN));
                    }
                    Object[] textAssets = assetBundle.LoadAllAssets(typeof(TextAsset));
                    for(int i = 0; i < textAssets.Length; i++)
                    {
                        Debug.Log("Test Json: " + ((TextAsset)textAssets[i]).text);
                    }
                    break;
            }
        }
    }
}
