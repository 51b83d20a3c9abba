// Replacements for the Android Java plugins: the gallery, and the SDK's native side (tiles, settings, web views).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace AndroidPlugins
{
	/// <summary>The gallery: photos are kept in a folder under persistentDataPath.</summary>
	[AndroidJavaPlugin("com.draletra.plugin.AndroidGallery")]
	public static class AndroidGallery
	{
		public static string Folder
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "Gallery");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void SavePhoto(AndroidJavaObject activity, string path, string title, string description)
		{
			File.Copy(path, Path.Combine(Folder, Path.GetFileName(path)), true);
		}

		/// <summary>The user picks the newest picture; its path goes to the named object, or nothing when the gallery is empty.</summary>
		public static void PickPhoto(AndroidJavaObject activity, string gameObjectName, string method)
		{
			string newest = Directory.GetFiles(Folder).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
			if (newest != null) GameObject.Find(gameObjectName)?.SendMessage(method, newest);
		}
	}

	/// <summary>The device's side of the SDK: it records each call and answers the web views' callbacks to the MelreDor object.</summary>
	[AndroidJavaPlugin("com.melredor.sdk.NativeBridge")]
	public static class NativeBridge
	{
		public static readonly List<string> Calls = new List<string>();
		public static readonly Dictionary<string, bool> Tiles = new Dictionary<string, bool>();

		static void Record(string call) { Calls.Add(call); Debug.Log("native: " + call); }

		static void Answer(string method, string data) { GameObject.Find("MelreDor")?.SendMessage(method, data); }

		public static void ShowTile(string tile, bool animated) { Tiles[tile] = true; Record("ShowTile " + tile); }
		public static void HideTile(string tile, bool animated) { Tiles[tile] = false; Record("HideTile " + tile); }
		public static void ShowSettings(string settings) { Record("ShowSettings " + settings); }

		public static void OpenWebView(string url)
		{
			Record("OpenWebView " + url);
			Answer("InvokeOnWebViewWillAppear", url);
		}

		public static void OpenNativeWebView(string url)
		{
			Record("OpenNativeWebView " + url);
			Answer("InvokeOnWebViewWillAppear", url);
		}

		public static void OpenParentsWebView(string url, bool deferred)
		{
			Record("OpenParentsWebView " + url);
			Answer("InvokeOnParentsWebViewWillAppear", url);
		}

		public static void CloseWebView()
		{
			Record("CloseWebView");
			Answer("InvokeOnWebViewDidDisappear", "");
		}
	}
}
