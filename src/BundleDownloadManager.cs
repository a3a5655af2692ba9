/*
 * Runs one asset bundle download through a Bridge and reports its progress and completion.
 * StartDownload starts the Download coroutine, and does so only once until GetAsset is called. The
 * coroutine creates the bridge request, waits on its send operation, loads the bundle and then
 * sets IsDone. The calls go in this order: start the download, poll IsDone or Progress, then call
 * GetAsset, which also resets both flags.
 */
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core.Bridge;
using UnityEngine;
using UnityEngine.Networking;
public class BundleDownloadManager : MonoBehaviour
{
    private string urlAssetBundle;
    private bool isDone;
    private bool isDownloadStarted;

    Quadanor.Core.Bridge.Bridge bridge = new Quadanor.Core.Bridge.Bridge();


	void Start () {

        urlAssetBundle = "http://localhost/files/quadanor.medici solitaire.deck1";
	}


    /// <summary>
    /// Turns the bridge's 0–1 fraction into a whole percent and passes its -1 "no operation" value
    /// through unchanged. For example, 0.42 gives 42, 0.999 gives 99 and -1 gives -1.
    /// </summary>
    public int Progress
    {
        get
        {
            int value;
            float p = bridge.Progress;

            value = (int)p;

            if (p > -1)
            {
                value = (int)(100 * p);
            }

            return value;
        }
    }

    public bool IsDone
    {
        get { return isDone; }
    }

    /// <summary>
    /// isDownloadStarted stops a second coroutine from starting. GetAsset clears the flag, which allows
    /// a fresh download afterwards.
    /// </summary>
    public void StartDownload()
    {
        if (!isDownloadStarted)
        {
            isDownloadStarted = true;
            StartCoroutine(Download());
        }
    }


    public T GetAsset<T>(string ObjectName) where T : UnityEngine.Object
    {

        isDownloadStarted = false;
        isDone = false;
        return bridge.GetAsset<T>(ObjectName);
    }

    private IEnumerator Download()
    {
       
        bridge.DownloadAsset(urlAssetBundle, 6);
        yield return bridge.RunProcess();

        // This runs after the yield on the send operation, so the download has finished before the
        // bundle is read.
        bridge.LoadBundle();
        isDone = true;
    }
}
