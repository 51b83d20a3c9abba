/*
 * Bridges to an Android gallery plugin through Unity's Java interop, passing the current
 * UnityPlayer activity on each call. SaveScreenshot copies a RenderTexture into a PNG in the
 * temporary cache, hands that file's path to the plugin's SavePhoto along with two title strings,
 * and deletes the file afterward.
 */
using System;
using System.IO;
using UnityEngine;

public class Screenshot : MonoBehaviour
{
	/// <summary>
	/// Asks the Android gallery plugin to let the user pick a picture. The plugin answers by
	/// sending the picture's file path to DidSelectPhoto on the named object.
	/// </summary>
	public static void LoadImageFromPhotoRoll(string gameObjectName)
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.draletra.plugin.AndroidGallery"))
				{
					androidJavaClass2.CallStatic("PickPhoto", androidJavaObject, gameObjectName, "DidSelectPhoto");
				}
			}
		}
	}

	public static void SaveScreenshot(RenderTexture renderTexture)
	{
		DateTime now = DateTime.Now;
		// Builds a time-based suffix from the year, day, minute, second and millisecond only.
		string text = "-" + now.Year + "-" + now.Day + "-" + now.Minute + "-" + now.Second + "-" + now.Millisecond;
		string text2 = Application.temporaryCachePath + "/photo" + text + ".png";
		// ReadPixels reads from the active render texture, so this must be set before the read.
		RenderTexture.active = renderTexture;
		int width = renderTexture.width;
		int height = renderTexture.height;
		Texture2D texture2D = new Texture2D(width, height, TextureFormat.RGB24, mipmap: false);
		texture2D.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		byte[] bytes = texture2D.EncodeToPNG();
		// The texture is only a staging copy; destroying it once encoded frees its memory.
		Destroy(texture2D);
		File.WriteAllBytes(text2, bytes);
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.draletra.plugin.AndroidGallery"))
				{
					object[] args = new object[4]
					{
						androidJavaObject,
						text2,
						"Telvelix Hair Salon 2",
						"Telvelix Hair Salon 2"
					};
					androidJavaClass2.CallStatic("SavePhoto", args);
				}
			}
		}
		// The cached PNG is removed as soon as SavePhoto returns.
		File.Delete(text2);
	}
}
