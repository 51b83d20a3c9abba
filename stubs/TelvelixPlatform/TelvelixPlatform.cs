// Replacement for the TelvelixPlatform library: the debug log and the product settings of each bundle id.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TelvelixPlatform
{
	public static class DebugUtil
	{
		public static void Log(string message) { Debug.Log(message); }
	}

	/// <summary>Which cross-promotion service a product reads its promo from.</summary>
	public enum CrossPromoAPI { None, Feed }

	/// <summary>A product's settings; like an engine object it tests false when missing.</summary>
	public class ProductInfo : Object
	{
		public string BundleId;
		public string ParentsUrl;
		public CrossPromoAPI CrossPromoAPI;
	}

	public static class PlatformUtil
	{
		/// <summary>The settings file: Resources/TelvelixPlatform/Products, a JSON object keyed by bundle id.</summary>
		public const string ProductsResource = "TelvelixPlatform/Products";

		/// <summary>The product settings for the bundle id, or null when the file does not list it.</summary>
		public static ProductInfo GetActiveProductInfo(string bundleId)
		{
			TextAsset file = Resources.Load<TextAsset>(ProductsResource);
			if (file == null || bundleId == null) return null;
			Dictionary<string, ProductInfo> products = JsonConvert.DeserializeObject<Dictionary<string, ProductInfo>>(file.text);
			if (!products.TryGetValue(bundleId, out ProductInfo info)) return null;
			info.BundleId = bundleId;
			info.name = bundleId;
			return info;
		}
	}
}
