using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The parental gate: it writes out a few digits in words, and a grown-up keys them in on the
/// digit buttons. Every change of state goes to the StateChangeListener.
/// </summary>
public class ParentalLockUnity : MonoBehaviour {

	public interface IStateChangeListener {
		void ParentalLockAfterStateChange(State from, State to);
	}

	public enum State {
		Hidden,
		Showing,
		Failure,
		Success,
		Cancelled,
		ShakingFinished
	}

	const int kNumberOfDigits = 3;
	const float kShakeDuration = 0.5f;
	static readonly string[] kDigitNames = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

	/// <summary>
	/// The one gate of the scene, also while it is hidden.
	/// </summary>
	public static ParentalLockUnity Instance { get; private set; }

	public Text Challenge;
	/// <summary>
	/// The button at index i keys in the digit i.
	/// </summary>
	public Button[] DigitButtons;
	public Button CloseButton;

	State state = State.Hidden;
	string digits = "";
	string entered = "";

	public IStateChangeListener StateChangeListener { get; set; }

	void Awake() {
		Instance = this;
		for (int i = 0; i < DigitButtons.Length; i++) {
			int digit = i;
			DigitButtons[i].onClick.AddListener(() => { DidPressDigit(digit); });
		}
		CloseButton.onClick.AddListener(() => { ChangeState(State.Cancelled); });
	}

	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}

	public void Show() {
		gameObject.SetActive(true);
		ChangeState(State.Showing);
	}

	public void Hide() {
		gameObject.SetActive(false);
		ChangeState(State.Hidden);
	}

	/// <summary>
	/// Sets a new challenge and clears what was keyed in.
	/// </summary>
	public void ResetDigits() {
		digits = "";
		string words = "";
		for (int i = 0; i < kNumberOfDigits; i++) {
			int digit = Random.Range(0, 10);
			digits += digit;
			words += (i > 0 ? ", " : "") + kDigitNames[digit];
		}
		entered = "";
		Challenge.text = words;
	}

	public void Shake() {
		StartCoroutine(ShakeAndFinish());
	}

	IEnumerator ShakeAndFinish() {
		Vector3 position = transform.localPosition;
		for (float t = 0f; t < kShakeDuration; t += Time.deltaTime) {
			transform.localPosition = position + new Vector3(Mathf.Sin(t * 60f) * 10f, 0, 0);
			yield return null;
		}
		transform.localPosition = position;
		ChangeState(State.ShakingFinished);
	}

	/// <summary>
	/// Once as many digits as the challenge has are keyed in, they are checked; keys pressed
	/// while the gate is not showing are ignored.
	/// </summary>
	void DidPressDigit(int digit) {
		if (state != State.Showing) {
			return;
		}
		entered += digit;
		if (entered.Length == digits.Length) {
			ChangeState(entered == digits ? State.Success : State.Failure);
		}
	}

	void ChangeState(State to) {
		State from = state;
		state = to;
		if (StateChangeListener != null) {
			StateChangeListener.ParentalLockAfterStateChange(from, to);
		}
	}
}
