/*
 * Test component that uses one TTestBrige to fetch assets in coroutines. Each loader follows the
 * bridge's order: create the request, yield on RunProcess, then read from the finished request.
 * Start runs only LoadingBundleAsset, which logs the bundle's first asset as a GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Quadanor.Core.Bridge;

namespace Quadanor.Core.WebServices
{
    public class SLoadBundle : MonoBehaviour
    {
        TTestBrige testBrige; 

        // Use this for initialization
        void Start ()
        {
            string Url = "http://localhost/OtherFiles/quadanor.riddlord.deck";
            int Version = 0;

            testBrige = new TTestBrige();
            StartCoroutine(LoadingBundleAsset(Url, Version));
        }
	
	    // Update is called once per frame
	    void Update () {
		
	    }

         IEnumerator LoadingAsset(string url, int Ver)
        {
            testBrige.DownloadAsset(url, Ver);
            // Yielding the AsyncOperation resumes the coroutine once the request finishes, so the
            // reads below see the downloaded bundle.
            yield return testBrige.RunProcess();
            var tex = testBrige.GetAsset<Texture2D>("A_Card");
            var mat = testBrige.GetAsset<Material>("MaterialA");
            // Each named GetAsset call reads the bundle again from the same finished request; a
            // missing name gives null.
            var deck = testBrige.GetAsset<soDeck>("Deck");

            Debug.Log(tex.name);
            Debug.Log(mat.name);
            Debug.Log(deck.name);
        }

         IEnumerator LoadingBundleAsset(string url, int Ver)
        {
            testBrige.DownloadAsset(url, Ver);
            yield return testBrige.RunProcess();

            // go is null if the bundle's first loaded asset is not a GameObject.
            var go = testBrige.GetAsset<GameObject>();
            Debug.Log(go);
        }

        IEnumerator LoadingComponent(string url, int Ver)
        {
            // The bool result is not checked, because Texture2D is always a handled type.
            testBrige.DownloadComponent<Texture2D>(url);
            yield return testBrige.RunProcess();

            Texture2D texture = testBrige.GetTexture;
        }

        IEnumerator LoadingScene(string url, int Ver)
        {
            testBrige.DownloadAsset(url, Ver);
            yield return testBrige.RunProcess();
            var scenePath = testBrige.GetAsset();
            Debug.Log(scenePath);
        }

    }
}
