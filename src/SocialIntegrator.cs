/*
 * A lazily created plain-class singleton that forwards a Facebook game request to facebookManager,
 * which must be assigned before GoToFaceBookGamePage is called.
 */
using UnityEngine;

public class SocialIntegrator
{
    protected static SocialIntegrator instance;

    public FacebookScript facebookManager;

    public static SocialIntegrator Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SocialIntegrator();
            }

            return instance;
        }
    }

    public void GoToFaceBookGamePage()
    {
        facebookManager.FacebookGameRequest();
    }
}
