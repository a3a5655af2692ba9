/*
 * Describes a single editor-side HTTP call: its URL, method type, optional key/value post data and
 * a callback that receives the request back. ResponseCode and ResultData hold the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    public class EditorWebRequest
    {
        public string Url;

        public EditorWebRequestType Type;

        public List<KeyValuePair<object, object>> PostData;

        public long ResponseCode;

        public DownloadHandler ResultData;

        public Action<EditorWebRequest> Callback;

        public EditorWebRequest(string url, Action<EditorWebRequest> callback, EditorWebRequestType type = EditorWebRequestType.GET)
        {
            Url = url;
            Type = type;
            Callback = callback;
        }

        /// <summary>
        /// Defaults to POST because it carries post data, while the first constructor leaves
        /// PostData null and defaults to GET.
        /// </summary>
        public EditorWebRequest(string url, List<KeyValuePair<object, object>> postData, Action<EditorWebRequest> callback, EditorWebRequestType type = EditorWebRequestType.POST)
        {
            Url = url;
            PostData = postData;
            Type = type;
            Callback = callback;
        }
    }
}
