using UnityEngine;

namespace MelreDor {
	/// <summary>
	/// The settings tile of the home screen, shown and hidden by the native side.
	/// </summary>
	public class Settings : MonoBehaviour {

		public const string Tile = "settings";

		public void TurnContentOn(bool animated) {
			Controller.Instance.Native.ShowTile(Tile, animated);
		}

		public void TurnContentOff(bool animated) {
			Controller.Instance.Native.HideTile(Tile, animated);
		}
	}
}
