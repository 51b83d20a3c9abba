/*
 * Shows a home button sized to the screen, and loads the start screen with a click sound when a
 * touch both starts and ends on it. Start picks one of two textures and records its resting inset.
 * The touch handlers are subscribed half a second after enabling; they enlarge the button while it
 * is pressed and restore it on release.
 */
using UnityEngine;
using System.Collections;

public class HomeButton : MonoBehaviour
{
		public GUITexture homeButtonHigh;
		public GUITexture homeButtonLow;
		[System.NonSerialized]
		public GUITexture homeButton;
		private Rect normalRect;
		private bool selected;
		public Shop shop;

		void Start ()
		{
				bool IPADHACK = false;
				IPADHACK = true;
				// Widths below 769 use the low texture, and so do widths below 801 because the
				// flag is set; the texture not used is destroyed.
				if (Screen.width < 769 || (IPADHACK && Screen.width < 801)) {
						homeButton = homeButtonLow;
						Destroy (homeButtonHigh);
				} else {
						homeButton = homeButtonHigh;
						Destroy (homeButtonLow);
				}

				// At 320 pixels wide or less the inset is halved, so a width of 64 becomes 32.
				if (Screen.width < 321) {
						Rect _newInset = homeButton.pixelInset;
						_newInset.x *= 0.5f;
						_newInset.y *= 0.5f;
						_newInset.width *= 0.5f;
						_newInset.height *= 0.5f;
						homeButton.pixelInset = _newInset;
				}
				normalRect = homeButton.pixelInset;
		}
		void OnEnable ()
		{
				StartCoroutine (enableTouch ());
		}

		IEnumerator enableTouch ()
		{
				yield return new WaitForSeconds (0.5f);
				FingerGestures.OnFingerDown += HandleFingerGesturesOnFingerDown;
				FingerGestures.OnFingerUp += HandleFingerGesturesOnFingerUp;
		}

		void OnDisable ()
		{
				// Stopping the delayed subscription keeps handlers from being added after the
				// button is disabled.
				StopAllCoroutines ();
				FingerGestures.OnFingerDown -= HandleFingerGesturesOnFingerDown;
				FingerGestures.OnFingerUp -= HandleFingerGesturesOnFingerUp;
		}

		void HandleFingerGesturesOnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown)
		{
				// A release counts only if the press began on the button.
				if (selected == false) {
						return;
				}
				if (homeButton.GetScreenRect ().Contains (fingerPos)) {
						SoundManager.SharedInstance.PlaySoundClip ("Sounds/ui_button_pressed");
						AutoFade.LoadLevel ("StartScreen");
				}
				scaleDown ();
		}

		void HandleFingerGesturesOnFingerDown (int fingerIndex, Vector2 fingerPos)
		{
				if (homeButton.GetScreenRect ().Contains (fingerPos)) {
						// A press is ignored while an assigned shop is visible.
						if (shop == null || shop.IsVisible == false) {
								selected = true;
								scaleUp ();
								return;
						}
				}
				selected = false;
		
		}

		private void scaleUp ()
		{
				Rect _newInset = normalRect;
				_newInset.width *= 1.1f;
				_newInset.height *= 1.1f;

				// Keeps the enlarged button centred: a width of 100 grows to 110, so x moves by
				// -5.
				_newInset.x += (normalRect.width - _newInset.width) * 0.5f;
				_newInset.y += (normalRect.height - _newInset.height) * 0.5f;

				homeButton.pixelInset = _newInset;

		
		}

		private void scaleDown ()
		{
				homeButton.pixelInset = normalRect;
		}
}
