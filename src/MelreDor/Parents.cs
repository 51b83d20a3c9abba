/*
 * Shows or hides the native parents tile, gated by a stored preference flag, and reads the parents
 * image URL from the controller's product info.
 */
using TelvelixPlatform;
using UnityEngine;
using UnityEngine.UI;

namespace MelreDor {
	public class Parents : MonoBehaviour {

		public delegate void ParentsCallback(Parents parents);
		
		public static string ParentsPrefsKey = "parents_enabled";

		public string Error { get; protected set; }
		
		public string ImageUrl {
			get {
				if (Controller.Instance && Controller.Instance.ProductInfo.ParentsUrl != null) {
					return Controller.Instance.ProductInfo.ParentsUrl;
				}
				return null;
			}
		}

		public bool ForParentsEnabled {
			get {
				// A missing key defaults to 1, so content stays enabled until the stored value is
				// exactly 0.
				return (PlayerPrefs.GetInt (ParentsPrefsKey, 1) == 0) ? false : true;
			}
		}

		public void Awake() {
		}

		public void Clear() {
			StopAllCoroutines();
			Error = null;
		}

		public void Load ()
		{

		}

		public void TurnContentOn (bool animated)
		{
			if (ForParentsEnabled) {
                DebugUtil.Log("Parents -> Turn Content on " + ((animated == true) ? "animated" : string.Empty));
				Controller.Instance.Native.ShowTile ("parents", animated);
			}
		}

		public void TurnContentOff (bool animated)
		{
			// Unlike TurnContentOn, hiding ignores ForParentsEnabled, so the tile can be hidden
			// even when disabled.
			Controller.Instance.Native.HideParentsTile (animated);
		}
		
	}
}
