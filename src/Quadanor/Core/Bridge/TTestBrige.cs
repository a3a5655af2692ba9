/*
 * Holds one UnityWebRequest at a time for downloading asset bundles, textures or audio clips. A
 * Download call creates the request and disposes any earlier one. RunProcess then sends it and
 * returns the AsyncOperation for a coroutine to yield on. The getters then read content from that
 * finished request. The order is create, run, read: Progress needs RunProcess to have set async,
 * and every getter reads whichever request was created last.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.Bridge
{
    public class TTestBrige
    {
        /// <summary>
        /// The single request shared by every member; it stays null until the first Download call.
        /// </summary>
        UnityWebRequest webRequest;

        /// <summary>
        /// Set only by RunProcess, so Progress can be read only after RunProcess.
        /// </summary>
        public AsyncOperation async;

        MonoBehaviour owner;

        /// <summary>
        /// Filled by the parameterless GetAsset&lt;T&gt; with every asset loaded from the bundle.
        /// </summary>
        private Object[] assets;
        private AudioType audioType;

        public Texture2D GetTexture
        {
            get { return DownloadHandlerTexture.GetContent(webRequest); }
        }

        public AudioClip GetAudioClip
        {
            get { return DownloadHandlerAudioClip.GetContent(webRequest); }
        }

        public float Progress
        {
            get { return async.progress; }
        }

        public bool IsError
        {
           get { return webRequest.isNetworkError; }
        }

        public string Error
        {
            get { return webRequest.error; }
        }

        public TTestBrige()
        {
            // Audio downloads are always decoded as Ogg Vorbis, since no member changes this field
            // after construction.
            audioType = AudioType.OGGVORBIS;           
        }

        public AsyncOperation RunProcess()
        {
            async = webRequest.Send();

            while (webRequest.responseCode == -1) { }

            // Network errors are only logged, and the operation is returned either way, so callers
            // check IsError and Error themselves.
            if (webRequest.isNetworkError)
            {
                Debug.Log(webRequest.error);
            }
            return async;
        }

        public string GetAsset()
        {
            var bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            string[] scenePaths = bundle.GetAllScenePaths();
            return scenePaths[0]; 
        }
       
        public T GetAsset<T>(string Name) where T : Object
        {
            var bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            // Loads one asset by name from the bundle; LoadAsset returns null when no asset of
            // that name and type exists.
            return bundle.LoadAsset<T>(Name);
        }

        public T GetAsset<T>() where T : Object
        {
            var bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            assets = bundle.LoadAllAssets();
            // The as cast gives null instead of throwing when the first loaded asset is not a T.
            return assets[0] as T;
        }

        public void DownloadAsset(string Url, int Version)
        {
            if (webRequest != null)
            {
                webRequest.Dispose();
            }
            // A crc of 0 skips the checksum check. The int Version is cast to uint, so a negative
            // value wraps to a large number.
            webRequest = UnityWebRequest.GetAssetBundle(Url, version: (uint)Version, crc: 0);
        }

        public bool DownloadComponent<T>(string Url)
        {
            // Only Texture2D and AudioClip are handled. For any other T, the previous request is
            // kept untouched and false is returned.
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
                requestCreated = true;
                if (webRequest != null)
                {
                    webRequest.Dispose();
                }
                webRequest = UnityWebRequestMultimedia.GetAudioClip(Url, audioType);
            }
            return requestCreated;
        }
    }
}
