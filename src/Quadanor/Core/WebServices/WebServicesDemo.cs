/*
 * Downloads an image from a fixed custom URL through WebRequest and logs its progress. On
 * completion it decodes the bytes into a texture on Plane's material, then logs the request's
 * error and statistics.
 */
using UnityEngine;

namespace Quadanor.Core.WebServices
{
	public class WebServicesDemo : MonoBehaviour
	{
		public MeshRenderer Plane;

		void Start()
		{
			var request = new AssetRequest("Pepe", AssetRequestType.None,	Callback, ProgressCallback,
				"http://i1.kym-cdn.com/photos/images/facebook/000/862/065/0e9.jpg");

			WebRequest.Send(request);
		}

		void Callback(AssetRequest request)
		{
			if (request.ResultData != null)
			{
				// LoadImage replaces the 2x2 size with the decoded image's own size.
				var texture = new Texture2D(2, 2);
				texture.LoadImage(request.ResultData.data);
				Plane.material.SetTexture("_MainTex", texture);
			}

			// Runs whether or not data arrived, so failures are logged too.
			Debug.Log(request.ErrorMessage);
			Debug.Log(string.Format("Name: {0}. Statud: {1}. Execution time: {2}. Code: {3}. DownBytes: {4}", request.Name, request.Status, request.ExecutionTime, request.ResponseCode, request.DownloadedBytes));
		}

		void ProgressCallback(string name, float progress, ulong downloadedBytes)
		{
			Debug.Log(string.Format("Test Progress in {0}: {1}. Bytes: {2}", name, progress, downloadedBytes));
		}
	}
}
