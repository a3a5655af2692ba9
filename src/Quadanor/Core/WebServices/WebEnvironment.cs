using UnityEngine;

namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Base URLs of the web hosts. WebRequest loads it from Resources ("WebEnvironment").
    /// </summary>
    public class WebEnvironment : ScriptableObject
    {
        public enum Host
        {
            API,
            CDN
        }

        /// <summary>
        /// Base URL of the API host, ending with '/'; method names are appended to it.
        /// </summary>
        public string ApiUrl;

        /// <summary>
        /// Base URL of the CDN host, ending with '/'; asset names are appended to it.
        /// </summary>
        public string CdnUrl;

        public string GetActiveHostUrl(Host host)
        {
            return host == Host.API ? ApiUrl : CdnUrl;
        }
    }
}
