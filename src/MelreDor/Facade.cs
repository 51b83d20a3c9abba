using System;
using System.Collections.Generic;
using TelvelixPlatform;
using UnityEngine;

namespace MelreDor {
	/// <summary>
	/// Static pass-through to Controller.Instance. The event accessors and the start and GUI calls
	/// check for the instance first and do nothing without it. The tracking, web view and info
	/// calls use it directly and need it to be set.
	/// </summary>
	public class Facade {

		// [D] To protect Android calls in case Opening coroutine finishes before MelreDorController.OnDestroy() is called.
		// Sometimes when closing the full screen mode, although we call GameObject.Destroy(...), the OnDestroy() function is accessed after
		// some frames have passed and therefore we are calling Android code after the Activity was destroy.
		// We need to always have a lock for making the function calls safe.
		private static System.Object Lock = new System.Object();

        /// <summary>
        /// Both TrackEvent overloads prepend this unless addInAppPrefix is false, so "Start" is
        /// sent as "[In App]-Start".
        /// </summary>
        private static string InAppPrefix = "[In App]-";

        /// <summary>
        /// Filled on the first DeviceInfo call and then kept. Values that can change while running,
        /// such as connection type or orientation, stay as they were first read.
        /// </summary>
        private static Dictionary<string, object> deviceInfo = null;

		/// <summary>
		/// Occurs when the web view will appear.
		/// </summary>
		public static event Action OnPromoWebViewWillAppear{
			add{
				// Unity's bool check is false when the controller is missing or destroyed. A
				// handler added at that point is dropped and has to be added again once the
				// controller exists.
				if (Controller.Instance) {
					// Every accessor here locks the same object, so adds and removes on the
					// controller's events never interleave.
					lock(Lock){
						Controller.Instance.OnPromoWebViewWillAppear += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnPromoWebViewWillAppear -= value;
					}
				}
			}	
    }
    
        /// <summary>
		/// Occurs when the web view did disappear.
		/// </summary>
		public static event Action OnPromoWebViewDidDisappear{
			add{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnPromoWebViewDidDisappear += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnPromoWebViewDidDisappear -= value;
					}
				}
			}	
		}
		
		/// <summary>
		/// Occurs when the parents web view will appear.
		/// </summary>
		public static event Action OnParentsWebViewWillAppear{
			add{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnParentsWebViewWillAppear += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnParentsWebViewWillAppear -= value;
					}
				}
			}	
		}
		
		/// <summary>
		/// Occurs when the web parents view did disappear.
		/// </summary>
		public static event Action OnParentsWebViewDidDisappear{
			add{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnParentsWebViewDidDisappear += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnParentsWebViewDidDisappear -= value;
					}
				}
			}	
		}

		/// <summary>
		/// Occurs when the web view will appear.
		/// </summary>
		public static event Action OnWebViewWillAppear{
			add{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnWebViewDidAppear += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnWebViewDidAppear -= value;
					}
				}
			}	
		}

		/// <summary>
		/// Occurs when the web view did disappear.
		/// </summary>
		public static event Action OnWebViewDidDisappear{
			add{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnWebViewDidDisappear += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnWebViewDidDisappear -= value;
					}
				}
			}	
		}

		/// <summary>
		/// Occurs when the web navigation will occur.  Return false to stop.
		/// </summary>
		public static event Controller.WebNavigationCallback OnWebNavigation{
			add{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnWebNavigation += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.OnWebNavigation -= value;
					}
				}
			}	
		}

		/// <summary>
		/// Occurs when the defer web view should be displayed.
		/// </summary>
		public static event Controller.DeferOpenWebCallback DeferOpenWebView{
			add{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.DeferOpenWebView += value;
					}
				}
			}	

			remove{
				if (Controller.Instance) {
					lock(Lock){
						Controller.Instance.DeferOpenWebView -= value;
					}
				}
			}	
		}

        public static void TrackEvent(string eventName, bool addInAppPrefix = true)
        {
            if (addInAppPrefix) eventName = InAppPrefix + eventName;

            // There is no instance check here, unlike the event accessors, so this needs
            // Controller.Instance to be set.
            Controller.Instance.Analytics.TrackEvent(eventName);
        }

        public static Dictionary<string, object> DeviceInfo()
        {
            // This is read before the cache check, so even a cached call needs
            // Controller.Instance.
            Native native = Controller.Instance.Native;

            if (deviceInfo == null)
            {
                // Callers all receive this same dictionary, so a change one caller makes to it is
                // seen by every later call.
                deviceInfo = new Dictionary<string, object>();

                // Add throws on a repeated key, so each key in this list must stay unique.
                deviceInfo.Add("TotalMemory", native.TotalMemory);
                deviceInfo.Add("BundleId", native.BundleId);
                deviceInfo.Add("BundleVersion", native.BundleVersion);
                deviceInfo.Add("BundleVersionCode", native.BundleVersionCode);
                deviceInfo.Add("InternetConnectionType", native.InternetConnectionType);
                deviceInfo.Add("Language", native.Language);
                deviceInfo.Add("Locale", native.Locale);
                deviceInfo.Add("OperatingSystem", native.OperatingSystem);
                deviceInfo.Add("OperatingSystemVersion", native.OperatingSystemVersion);
                // Platform and ScreenOrientation are stored as their names rather than as enum
                // values.
                deviceInfo.Add("Platform", native.Platform.ToString());
                deviceInfo.Add("PlatformFeatures", native.PlatformFeatures);
                deviceInfo.Add("Region", native.Region);
                deviceInfo.Add("ScreenDensity", native.ScreenDensity);
                deviceInfo.Add("ScreenOrientation", native.ScreenOrientation.ToString());
                deviceInfo.Add("ScreenHeight", native.ScreenHeight);
                deviceInfo.Add("ScreenWidth", native.ScreenWidth);
                deviceInfo.Add("ScreenAdjustedHeight", native.ScreenAdjustedHeight);
                deviceInfo.Add("ScreenAdjustedWidth", native.ScreenAdjustedWidth);
                deviceInfo.Add("TimeZone", native.TimeZone);
                deviceInfo.Add("UrlScheme", native.UrlScheme);
                deviceInfo.Add("VendorId", native.VendorId);
                // The SDK version comes from Version.Current, not from the native layer.
                deviceInfo.Add("MelredorSdkVersion", Version.Current);
                deviceInfo.Add("AndroidDeviceArchitecture", native.AndroidDeviceArchitecture);
            }

            return deviceInfo;
        }

        public static void TrackEvent(string eventName, Dictionary<string, object> eventInfo, bool addInAppPrefix = true)
        {
            // Follows the same prefix rule as the overload without event info.
            if (addInAppPrefix) eventName = InAppPrefix + eventName;

            Controller.Instance.Analytics.TrackEvent(eventName, eventInfo);
		}  

		public static void PlayIntroMovie( string filename ){
		}

		public static void PlayMovie( string path, Color backgroundColor, float startTime = 0f, bool aspectFit = true, bool isStreamingAsset = true ){
		}

		public static void OpenWebView(string url)
		{
			Controller.Instance.Native.OpenWebView(url);
		}

		public static void OpenNativeWebView(string url)
		{
			Controller.Instance.Native.OpenNativeWebView(url);
		}

		public static void CloseWebView()
		{
			Controller.Instance.Native.CloseWebView();
		}
		
		/// <summary>
		/// Returns the product info that contains the feed URLs for the tile product
		/// and the Parents URL.
		/// </summary>
		/// <returns>A hash containing url's or null</returns>
		public static ProductInfo ProductInfo()
		{
			return Controller.Instance.ProductInfo;
		}

		public static void OnApplicationStart ()
		{
			if (Controller.Instance) {
				Controller.Instance.OnApplicationStart ();
			}
		}

		/// <summary>
		/// Show the default GUI if it is hidden
		/// </summary>
		/// <param name="animated">If set to <c>true</c> show the GUI using animations.</param>
		public static void ShowGUI (bool animated = false)
		{
			if (Controller.Instance) {
				Controller.Instance.ShowGUI (animated);
			}
		}

		/// <summary>
		/// Hide the default GUI if it is currently shown
		/// </summary>
		/// <param name="animated">If set to <c>true</c> hide the GUI using animations.</param>
		public static void HideGUI (bool animated = false)
		{
			if (Controller.Instance) {
				Controller.Instance.HideGUI (animated);
			}
		}
	}
}
