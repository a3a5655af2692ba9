/*
 * Holds one UnityWebRequest for an asset bundle and the bundle loaded from it. DownloadAsset
 * builds the request after unloading any earlier bundle and disposing the earlier request.
 * RunProcess sends it and returns the send operation for a coroutine to wait on. LoadBundle then
 * takes the bundle, and GetAsset reads objects from it by name. GetInstance finds or creates the
 * scene's BundleDownloadManager.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.Bridge
{
    public class Bridge
    {
        private AssetBundle bundle;
        private UnityWebRequest webRequest;
        private AsyncOperation async;
        private MonoBehaviour owner;
        private UnityEngine.Object[] assets;

        private Texture2D GetTexture
        {
            get
            {

                return DownloadHandlerTexture.GetContent(webRequest);
            }
        }


        private AudioClip GetAudioClip { get { return DownloadHandlerAudioClip.GetContent(webRequest); } }

        /// <summary>
        /// Returns -1 before any send, and otherwise the operation's 0–1 progress. The first read
        /// at 1 or more drops the operation, so the next read returns -1 again.
        /// </summary>
        public float Progress
        {
            get
            {

                float val = -1;
               
                if (async != null)
                {
                    val = async.progress;

                    if (val >= 1)
                    {
                        async = null;
                    }
                }
               
                return val;
            }
        }

        /// <summary>
        /// Both properties read the current request, so DownloadAsset must have run first.
        /// </summary>
        public bool IsError { get { return webRequest.isNetworkError; } }

        public string Error { get { return webRequest.error; } }

        /// <summary>
        /// Returns a BundleDownloadManager already in the scene, or else adds one to a new
        /// GameObject.
        /// </summary>
        public static BundleDownloadManager GetInstance()
        {
            BundleDownloadManager instance = GameObject.FindObjectOfType<BundleDownloadManager>();

            if (!instance)
            {
                GameObject obj = new GameObject("!BundleManager");
                obj.AddComponent<BundleDownloadManager>();

                instance = obj.GetComponent<BundleDownloadManager>();
            }

            return instance;

        }

        public AsyncOperation RunProcess()
        {

            async = webRequest.Send();

           

            while (webRequest.responseCode == -1)
            {
                
            }

            if (webRequest.isNetworkError)
            {
                Debug.Log(webRequest.error);
            }

            return async;
        }

        /// <summary>
        /// Returns null when no bundle is loaded or it has no asset of that name and type.
        /// </summary>
        public T GetAsset<T>(string Name) where T : UnityEngine.Object
        {
            T asset = null;
            if (bundle != null)
            {

                asset=bundle.LoadAsset<T>(Name);
            }

            return asset;
        }


        public void DownloadAsset(string Url, uint Version = 6, uint CRC =0)
        {
          
            if (bundle != null)
            {
                // Unload(true) also destroys objects already loaded from the bundle, so assets
                // from earlier GetAsset calls stop being valid.
                bundle.Unload(true);
               
            }

            if (webRequest != null)
            {
                webRequest.Dispose();
            }

            // A CRC of 0 skips the checksum check. Version keys the cached copy.
            webRequest = UnityWebRequest.GetAssetBundle(Url, Version,CRC);

        }

        public void LoadBundle()
        {
            bundle = DownloadHandlerAssetBundle.GetContent(webRequest);   
        }


    }
}
