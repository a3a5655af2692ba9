/*
 * Loads one piece of remote content at a time through a single UnityWebRequest. DownloadAsset sets
 * up an asset bundle; DownloadComponent sets up a texture or an Ogg Vorbis clip. Each setup
 * disposes the earlier request. The caller then runs RunProcess, waits on the returned operation
 * and reads the result with the matching getter: GetTexture, GetAudioClip, GetAsset() for a scene
 * path, or GetAsset<T>() for an object.
 */
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.Bridge { 
    public class ContentLoader
    {
        private UnityWebRequest webRequest;
        public AsyncOperation async;
        private MonoBehaviour owner;
        private UnityEngine.Object[] assets;

        /// <summary>
        /// The constructor sets this to Ogg Vorbis, and DownloadComponent uses it for audio
        /// requests.
        /// </summary>
        private AudioType audioType;


        public ContentLoader()
        {
            audioType = AudioType.OGGVORBIS;
        }

        public Texture2D GetTexture
        {
            get
            {

                return DownloadHandlerTexture.GetContent(webRequest);
            }
        }


        public AudioClip GetAudioClip { get { return DownloadHandlerAudioClip.GetContent(webRequest); } }
        /// <summary>
        /// Reads async directly, so RunProcess must have run first.
        /// </summary>
        public  float Progress
        {
            get
            {
                return async.progress;
            }
        }

        public bool IsError { get { return webRequest.isNetworkError; } }

        public string Error { get { return webRequest.error; } }

       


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
        /// Returns the bundle's first scene path; a bundle without scenes throws on index 0.
        /// </summary>
        public string GetAsset( )
        {
            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            return bundle.GetAllScenePaths()[0];

        }

        /// <summary>
        /// Loads every asset, keeps the array in assets and returns the first asset as T, or null
        /// when that first asset is not a T.
        /// </summary>
        public T GetAsset<T>() where T : UnityEngine.Object
        {
            AssetBundle bundle= DownloadHandlerAssetBundle.GetContent(webRequest);
            assets = bundle.LoadAllAssets();
            return assets[0] as T;

        }


        public void DownloadAsset(string Url)
        {
            if (webRequest != null)
            {
                webRequest.Dispose();
            }
            webRequest = UnityWebRequest.GetAssetBundle(Url);
        }

        /// <summary>
        /// Handles only Texture2D and AudioClip. Any other T returns false and keeps the existing
        /// request; for example, DownloadComponent&lt;Sprite&gt; gives false.
        /// </summary>
        public bool DownloadComponent<T>(string Url)
        {
            bool requestCreated = false;
            if (typeof(T) == typeof(Texture2D))
            {
                if (webRequest != null)
                {
                    webRequest.Dispose();
                }
                webRequest = UnityWebRequestTexture.GetTexture(Url);
                requestCreated = true;
            }
            else if (typeof(T) == typeof(AudioClip))
            {
                if (webRequest != null)
                {
                    webRequest.Dispose();
                }
                webRequest =UnityWebRequestMultimedia.GetAudioClip(Url, audioType);
                requestCreated = true;
            }

            return requestCreated;
        }

    }
}
