/*
 * Turns the service's promo data into a Complete or Error state and reports the result through
 * events. It shows or hides the promo tile through the native bridge. Load does nothing while the
 * controller's promo switch is off. Otherwise it passes through Loading, then reaches Complete and
 * hands the image URL to OnComplete, or reaches Error when there is no data or no image URL.
 */
using UnityEngine;

namespace MelreDor {
	/// <summary>
	/// The cross-promotion tile. It loads from the Service's promo data, and only while the
	/// controller's promo switch is on.
	/// </summary>
	public class Promo : MonoBehaviour {

		public delegate void PromoCallback(Promo promo, string message);

		public const string Tile = "promo";

		public event PromoCallback OnComplete;
		public event PromoCallback OnError;

		public string Error { get; protected set; }

		public PromoState State { get; protected set; }

		public bool IsEnabled {
			get { return Controller.Instance.PromoEnabled; }
		}

		public void Load() {
			if (!IsEnabled) {
				return;
			}
			State = PromoState.Loading;
			var data = Controller.Instance.Service.PromoData;
			if (data == null || string.IsNullOrEmpty(data.ImageUrl)) {
				Error = "The promo has no image.";
				State = PromoState.Error;
				if (OnError != null) OnError(this, Error);
				return;
			}
			State = PromoState.Complete;
			if (OnComplete != null) OnComplete(this, data.ImageUrl);
		}

		public void Clear() {
			StopAllCoroutines();
			// Clearing resets Error and State to None, so a later Load starts again from scratch.
			Error = null;
			State = PromoState.None;
		}

		public void TurnContentOn(bool animated) {
			Controller.Instance.Native.ShowTile(Tile, animated);
		}

		public void TurnContentOff(bool animated) {
			Controller.Instance.Native.HideTile(Tile, animated);
		}
	}
}
