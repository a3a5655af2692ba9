namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Outcome of an AssetRequest; None until the request has finished.
    /// </summary>
    public enum AssetRequestStatus
    {
        None,
        Success,
        Failed
    }
}
