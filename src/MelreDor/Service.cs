using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace MelreDor {
	/// <summary>
	/// Reads the cross-promotion feed: the promo's image and page. The feed is the resource
	/// MelreDor/PromoFeed, a JSON object with ImageUrl and PageUrl.
	/// </summary>
	public class Service : MonoBehaviour {

		public class PromoInfo {
			public string ImageUrl;
			public string PageUrl;
		}

		public delegate void ServiceCallback(Service service);

		public const string FeedResource = "MelreDor/PromoFeed";

		public event ServiceCallback OnComplete;
		public event ServiceCallback OnError;

		public JsonSerializerSettings CSharpToJsonSettings = new JsonSerializerSettings {
			ContractResolver = new DefaultContractResolver(),
			NullValueHandling = NullValueHandling.Ignore
		};

		public string Error { get; protected set; }

		/// <summary>
		/// When the promo data was loaded, on the Time.realtimeSinceStartup clock.
		/// </summary>
		public float Timestamp { get; protected set; }

		public PromoInfo PromoData { get; protected set; }

		public void Load() {
			var feed = Resources.Load<TextAsset>(FeedResource);
			if (feed == null) {
				Error = "There is no promo feed.";
				if (OnError != null) OnError(this);
				return;
			}
			PromoData = JsonConvert.DeserializeObject<PromoInfo>(feed.text, CSharpToJsonSettings);
			Timestamp = Time.realtimeSinceStartup;
			if (OnComplete != null) OnComplete(this);
		}

		public void Clear() {
			Error = null;
			PromoData = null;
			Timestamp = 0f;
		}
	}
}
