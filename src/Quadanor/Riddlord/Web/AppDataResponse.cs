using System;
using Quadanor.Core.WebServices;

namespace Quadanor.Riddlord.Web
{
    /// <summary>
    /// Response of the GetAppData API method.
    /// </summary>
    [Serializable]
    public class AppDataResponse : BaseResponse
    {
    }
}
