/*
 * Carries one download job through WebRequest.Send. The caller sets the name, type, callbacks and,
 * optionally, a custom URL or a bundle version and key. The remaining fields are read back by the
 * completion callback, as AssetBundleManager and WebServicesDemo do with the status, data, error,
 * response code, time and byte count.
 */
using System;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    public class AssetRequest
    {
        public string Name;

        public string Url;

        public AssetRequestType Type;

        /// <summary>
        /// Receives the request itself, so one handler can serve many requests and tell them apart
        /// by Name or Key.
        /// </summary>
        public Action<AssetRequest> Callback;

        /// <summary>
        /// Receives the request name, a progress value and the bytes downloaded so far, as in
        /// WebServicesDemo's handler.
        /// </summary>
        public Action<string, float, ulong> ProgressCallback;

        public string CustomUrl;

        public AssetRequestStatus Status;

        public DownloadHandler ResultData;

        public string ErrorMessage;

        public long ResponseCode;

        public float ExecutionTime;

        public ulong DownloadedBytes;

        /// <summary>
        /// Used for bundle requests; AssetBundleManager fills it by casting its int version.
        /// </summary>
        public uint AssetBundleVersion;

        /// <summary>
        /// AssetBundleManager sets this to name_version, for example "deck_3", to find its cache
        /// entry and waiting callbacks on completion.
        /// </summary>
        public string Key;

        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback)
        {
            this.Name = name;
            this.Type = type;
            this.Callback = callback;
        }

        /// <summary>
        /// No constructor sets Url; only CustomUrl is stored here.
        /// </summary>
        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback, string custromUrl)
        {
            this.Name = name;
            this.Type = type;
            this.Callback = callback;
            this.CustomUrl = custromUrl;
        }

        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback, Action<string, float, ulong> progressCallback)
        {
            this.Name = name;
            this.Type = type;
            this.Callback = callback;
            this.ProgressCallback = progressCallback;
        }

        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback, Action<string, float, ulong> progressCallback, string customUrl)
        {
            this.Name = name;
            this.Type = type;
            this.Callback = callback;
            this.ProgressCallback = progressCallback;
            this.CustomUrl = customUrl;
        }

        /// <summary>
        /// Builds a multi-line summary for logging, where unset strings such as Url appear empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: {0}\nUrl: {1}\nType: {2}\nCustomUrl: {3}\nStatus: {4}\nMessage: {5}\nTime: {6}\nBytes: {7}\n",
                this.Name, this.Url, this.Type, this.CustomUrl, this.Status.ToString(), this.ErrorMessage, this.ExecutionTime, this.DownloadedBytes.ToString());
        }
    }
}
