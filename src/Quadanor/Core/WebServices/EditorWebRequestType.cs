namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// HTTP method of an EditorWebRequest.
    /// </summary>
    public enum EditorWebRequestType
    {
        GET,
        POST
    }
}
