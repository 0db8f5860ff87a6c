/*
 * Coroutine that waits for the frame to finish, copies the whole screen into a texture, stores it
 * as PNG bytes in ScreenshotData, then destroys the texture.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SRDebugger.Internal
{
    public class BugReportScreenshotUtil
    {
		public static byte[] ScreenshotData;

		public static IEnumerator ScreenshotCaptureCo()
		{
			if (ScreenshotData != null)
			{
				Debug.LogWarning("[SRDebugger] Warning, overriding existing screenshot data.");
			}
			
			// Waiting for end of frame lets rendering finish before ReadPixels copies the screen.
			yield return new WaitForEndOfFrame();

			var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			tex.Apply();

			ScreenshotData = tex.EncodeToPNG();

			UnityEngine.Object.Destroy(tex);
		}
    }
}
