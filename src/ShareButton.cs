/*
 * Takes a screenshot for sharing. Share disables the button and ignores repeat presses. The
 * coroutine then waits for the end of the frame, renders both share cameras, reads the active
 * RenderTexture into a PNG and hands it to ShareManager. Afterwards it re-enables the button and
 * turns the cameras off.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts
{
	public class ShareButton : MonoBehaviour
	{
		private bool _isSharing;
		public Camera ShareCameraWithUI;
		public Camera ShareCameraWithoutUI;
		private UIButton Button;

		// Use this for initialization
		private void Start()
		{
			Button = GetComponent<UIButton>();
		}

		public void Share()
		{
			if (_isSharing)
				return;

			Button.isEnabled = false;
			_isSharing = true;

			StartCoroutine(ShareInternal());
		}

		private IEnumerator ShareInternal()
		{
			yield return new WaitForEndOfFrame();

			ShareCameraWithUI.enabled = true;
			ShareCameraWithoutUI.enabled = true;

			// ReadPixels reads from the active RenderTexture, so the previous target is saved and
			// restored afterwards. Pixels come from ShareCameraWithoutUI's texture but are sized
			// by ShareCameraWithUI's, so both textures need the same size.
			var currentRenderTexture = RenderTexture.active;
			RenderTexture.active = ShareCameraWithoutUI.targetTexture;
			ShareCameraWithoutUI.Render();
			ShareCameraWithUI.Render();

			var imageOverview = new Texture2D(ShareCameraWithUI.targetTexture.width, ShareCameraWithUI.targetTexture.height, TextureFormat.RGB24, false);
			imageOverview.ReadPixels(new Rect(0, 0, ShareCameraWithUI.targetTexture.width, ShareCameraWithUI.targetTexture.height), 0, 0);
			imageOverview.Apply();
			RenderTexture.active = currentRenderTexture;

			var bytes = imageOverview.EncodeToPNG();
			// The Texture2D is destroyed explicitly once encoded; the PNG bytes are independent of
			// it.
			Destroy(imageOverview);
			ShareManager.PerformShare(bytes);

			_isSharing = false;
			Button.isEnabled = true;

			ShareCameraWithoutUI.enabled = false;
			ShareCameraWithUI.enabled = false;
		}
	}
}
