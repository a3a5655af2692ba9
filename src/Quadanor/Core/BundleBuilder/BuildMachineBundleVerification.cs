/*
 * On Start, loads the bundle named BundleID from a StreamingAssets folder named after
 * Application.version, logging download progress each frame, then opens the bundle's first scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Collections;
using System.IO;

namespace Quadanor.Core.BundleBuilder
{
    public class BuildMachineBundleVerification : MonoBehaviour
    {

        public string BundleID;

        void Start()
        {
            StartCoroutine(LoadAssetBundle());
        }

        IEnumerator LoadAssetBundle()
        {
            string url = string.Format("file://{0}/StreamingAssets/{1}/{2}", Application.dataPath, Application.version, BundleID);

            using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(url))
            {
                AsyncOperation asyncOp = request.Send();

                while (!asyncOp.isDone)
                {
                    Debug.Log(request.downloadProgress);

                    yield return null;
                }

                DownloadHandlerAssetBundle handler = (DownloadHandlerAssetBundle)request.downloadHandler;

                AssetBundle bundle = handler.assetBundle;
                string[] scenes = bundle.GetAllScenePaths();

                // LoadScene gets the bare scene name, so Assets/Scenes/Main.unity becomes Main. A
                // bundle without scenes throws here.
                SceneManager.LoadScene(Path.GetFileNameWithoutExtension(scenes[0]));
            }
        }
    }
}
