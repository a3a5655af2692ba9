namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// What an AssetRequest downloads; AssetBundle requests go through the bundle download handler.
    /// </summary>
    public enum AssetRequestType
    {
        None,
        JSON,
        AssetBundle
    }
}
