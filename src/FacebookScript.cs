using UnityEngine;

/// <summary>
/// Opens the game's Facebook page.
/// </summary>
public class FacebookScript : MonoBehaviour
{
    public string GamePageUrl;

    public void FacebookGameRequest()
    {
        Application.OpenURL(GamePageUrl);
    }
}
