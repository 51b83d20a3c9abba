/*
 * Reports device facts from the engine, the .NET runtime and the current culture. It forwards
 * tile, settings and web-view commands to a static Java class through AndroidJavaClass. Each
 * command opens the class, calls the named static method with its arguments, then disposes the
 * reference. The culture falls back to en-US when the current one has no region part, which gives
 * Language, Locale and Region a region-bearing culture to read.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;

namespace MelreDor {
	/// <summary>
	/// The device's facts, read from the engine and the machine, and the calls to the SDK's native
	/// side: tiles, settings and web views. The native side answers the web views through
	/// SendMessage to the MelreDor object.
	/// </summary>
	public class Native : MonoBehaviour {

		/// <summary>
		/// This is the fully qualified Java class that CallNative looks up on every call.
		/// </summary>
		public const string JavaClass = "com.melredor.sdk.NativeBridge";

		public bool isPromoWebViewVisible;
		public bool isParentsWebViewVisible;

		public string BundleId { get { return Application.identifier; } }
		public string BundleVersion { get { return Application.version; } }
		/// <summary>
		/// It returns 1 whatever the build.
		/// </summary>
		public int BundleVersionCode { get { return 1; } }
		/// <summary>
		/// systemMemorySize is in megabytes and is multiplied in long, so for example 2048 MB gives
		/// 2,147,483,648 bytes, a value past the int range.
		/// </summary>
		public long TotalMemory { get { return SystemInfo.systemMemorySize * 1024L * 1024L; } }
		/// <summary>
		/// It returns "wifi" whenever any network is available, and "none" otherwise.
		/// </summary>
		public string InternetConnectionType { get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? "wifi" : "none"; } }
		/// <summary>
		/// A machine with no culture of its own reports English.
		/// </summary>
		public string Language { get { return Culture.TwoLetterISOLanguageName; } }
		/// <summary>
		/// For example, "en-US" becomes "en_US".
		/// </summary>
		public string Locale { get { return Culture.Name.Replace('-', '_'); } }
		public string OperatingSystem { get { return RuntimeInformation.OSDescription; } }
		public string OperatingSystemVersion { get { return Environment.OSVersion.Version.ToString(); } }
		public RuntimePlatform Platform { get { return Application.platform; } }
		public string PlatformFeatures { get { return SystemInfo.deviceModel; } }
		public string Region { get { return new RegionInfo(Culture.Name).TwoLetterISORegionName; } }
		/// <summary>
		/// Density is dpi over 160, so 320 dpi gives 2.0.
		/// </summary>
		public float ScreenDensity { get { return Screen.dpi / 160f; } }
		public ScreenOrientation ScreenOrientation { get { return Screen.orientation; } }
		public int ScreenHeight { get { return Screen.height; } }
		public int ScreenWidth { get { return Screen.width; } }
		/// <summary>
		/// Adjusted sizes divide pixels by the density, so a height of 1920 pixels at density 2.0
		/// gives 960.
		/// </summary>
		public int ScreenAdjustedHeight { get { return (int)(Screen.height / ScreenDensity); } }
		public int ScreenAdjustedWidth { get { return (int)(Screen.width / ScreenDensity); } }
		public string TimeZone { get { return TimeZoneInfo.Local.Id; } }
		public string UrlScheme { get { return BundleId + "://"; } }
		public string VendorId { get { return SystemInfo.deviceUniqueIdentifier; } }
		public string AndroidDeviceArchitecture { get { return RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant(); } }

		CultureInfo Culture {
			// The current culture is used only if its name contains a hyphen. A neutral culture
			// such as "de", or the invariant culture with its empty name, falls back to en-US.
			get { return CultureInfo.CurrentCulture.Name.Contains("-") ? CultureInfo.CurrentCulture : new CultureInfo("en-US"); }
		}

		public void ShowTile(string tile, bool animated) {
			CallNative("ShowTile", tile, animated);
		}

		public void HideTile(string tile, bool animated) {
			CallNative("HideTile", tile, animated);
		}

		public void HideParentsTile(bool animated) {
			// The parents tile is hidden under the tile name "parents".
			HideTile("parents", animated);
		}

		public void ShowSettings(string settings) {
			CallNative("ShowSettings", settings);
		}

		public void OpenWebView(string url) {
			CallNative("OpenWebView", url);
		}

		public void OpenNativeWebView(string url) {
			CallNative("OpenNativeWebView", url);
		}

		public void CloseWebView() {
			CallNative("CloseWebView");
		}

		public void OpenParentsWebView(string url, bool deferred) {
			CallNative("OpenParentsWebView", url, deferred);
		}

		/// <summary>
		/// The arguments are passed as CallStatic's variable arguments, and the using block
		/// releases the Java class reference after each call.
		/// </summary>
		void CallNative(string method, params object[] args) {
			using (var nativeClass = new AndroidJavaClass(JavaClass)) {
				nativeClass.CallStatic(method, args);
			}
		}
	}
}
