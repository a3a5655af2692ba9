/*
 * Fetches named text over WebRequest and hands it, decoded as UTF-8, to a per-name callback.
 * Request stores the callback under the name and sends a JSON AssetRequest. When that request
 * completes, OnTextRequestComplete looks up the callback, invokes it and removes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quadanor.Core.Bridge;
using Quadanor.Core.WebServices;
using UnityEngine;

namespace Quadanor.Core.Bridge{
    public static class TextHandler
    {
        /// <summary>
        /// Holds one callback per name. A newer Request for the same name replaces the older
        /// callback, while a null callback leaves any stored one in place.
        /// </summary>
        private static Dictionary<string, System.Action<string, string>> m_callbacks;

        static TextHandler()
        {
            m_callbacks = new Dictionary<string, Action<string, string>>();
        }

        public static void Request(string name, System.Action<string, string> callback, System.Action<string, float, ulong> progressCallback)
        {
            if (callback != null)
            {
                if (!m_callbacks.ContainsKey(name))
                {
                    m_callbacks.Add(name, callback);
                }
                else
                {
                    m_callbacks[name] = callback;
                }
            }

            AssetRequest request = new AssetRequest(name, AssetRequestType.JSON, OnTextRequestComplete, progressCallback);
            WebRequest.Send(request);
        }


        /// <summary>
        /// If two requests for one name are in flight, the first to finish invokes the latest
        /// callback and removes it, so the second finds none. A result with no data reaches the
        /// callback as null.
        /// </summary>
        private static void OnTextRequestComplete(AssetRequest request)
        {
            if (m_callbacks.ContainsKey(request.Name))
            {
                if (m_callbacks[request.Name] != null)
                {
                    if (request.ResultData != null)
                    {
                        string resultString = Encoding.UTF8.GetString(request.ResultData.data);
                        m_callbacks[request.Name].Invoke(request.Name, resultString);
                    }
                    else
                    {
                        m_callbacks[request.Name].Invoke(request.Name, null);
                    }
                }

                m_callbacks.Remove(request.Name);
            }
        }

    }
}
