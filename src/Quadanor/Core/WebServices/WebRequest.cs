using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Sends downloads on a hidden host object that survives scene loads; results come back through
    /// the request's callbacks in a later frame.
    /// </summary>
    public static class WebRequest
    {
        /// <summary>
        /// Empty behaviour that only runs the download coroutines.
        /// </summary>
        private class WebRequestHost : MonoBehaviour
        {
        }

        private const string ENVIRONMENT_PATH = "WebEnvironment";

        private static WebRequestHost m_host;

        private static WebRequestHost Host
        {
            get
            {
                if (m_host == null)
                {
                    GameObject hostObject = new GameObject("WebRequest");
                    hostObject.hideFlags = HideFlags.HideInHierarchy;
                    UnityEngine.Object.DontDestroyOnLoad(hostObject);
                    m_host = hostObject.AddComponent<WebRequestHost>();
                }
                return m_host;
            }
        }

        private static WebEnvironment Environment
        {
            get { return Resources.Load<WebEnvironment>(ENVIRONMENT_PATH); }
        }

        /// <summary>
        /// Downloads CustomUrl, or the asset Name from the CDN host, then fills the result fields and calls
        /// Callback once.
        /// </summary>
        public static void Send(AssetRequest request)
        {
            request.Url = string.IsNullOrEmpty(request.CustomUrl)
                ? Environment.GetActiveHostUrl(WebEnvironment.Host.CDN) + request.Name
                : request.CustomUrl;

            Host.StartCoroutine(SendRoutine(request));
        }

        /// <summary>
        /// Calls an API method and hands the response text to the callback, or null when the call failed.
        /// </summary>
        public static void GET(string method, Action<string> callback)
        {
            string url = Environment.GetActiveHostUrl(WebEnvironment.Host.API) + method;

            Send(new AssetRequest(method, AssetRequestType.JSON, (request) =>
            {
                callback(request.ResultData != null ? request.ResultData.text : null);
            }, url));
        }

        private static IEnumerator SendRoutine(AssetRequest request)
        {
            UnityWebRequest webRequest = request.Type == AssetRequestType.AssetBundle
                ? UnityWebRequest.GetAssetBundle(request.Url, request.AssetBundleVersion, 0)
                : UnityWebRequest.Get(request.Url);

            float startTime = Time.realtimeSinceStartup;
            AsyncOperation operation = webRequest.Send();

            // Progress is reported every frame, the last time once the download is done.
            do
            {
                yield return null;

                if (request.ProgressCallback != null)
                {
                    request.ProgressCallback(request.Name, webRequest.downloadProgress, webRequest.downloadedBytes);
                }
            }
            while (!operation.isDone);

            request.ExecutionTime = Time.realtimeSinceStartup - startTime;
            request.ResponseCode = webRequest.responseCode;
            request.DownloadedBytes = webRequest.downloadedBytes;

            // HTTP errors count as failures too, so callers never get an error page as data.
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                request.Status = AssetRequestStatus.Failed;
                request.ErrorMessage = webRequest.error;
                request.ResultData = null;
            }
            else
            {
                request.Status = AssetRequestStatus.Success;
                request.ResultData = webRequest.downloadHandler;
            }

            request.Callback(request);
        }
    }
}
