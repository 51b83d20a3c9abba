/*
 * Runs a one-off adult check on the scene's parental gate and reports the result to a callback.
 * With no gate, completion gets false at once. Otherwise a Check takes over the gate's state
 * listener and shows the gate. The Check resets the digits on Showing, shakes on Failure, and ends
 * on Success, Cancelled or ShakingFinished. Ending restores the earlier listener, hides the gate,
 * then calls completion.
 */
using System;
using TelvelixPlatform;

namespace MelreDor {
	/// <summary>
	/// The grown-up check of the SDK. It borrows the game's one parental gate, ParentalLockUnity,
	/// and gives it back to its own listener when the check ends.
	/// </summary>
	public static class ParentalLock {

		public static void Show(Action<bool> completion) {
			ParentalLockUnity gate = ParentalLockUnity.Instance;
			if (gate == null) {
				DebugUtil.Log("ParentalLock: there is no parental gate in this scene.");
				completion(false);
				return;
			}
			new Check(gate, completion).Start();
		}

		class Check : ParentalLockUnity.IStateChangeListener {

			readonly ParentalLockUnity gate;
			readonly Action<bool> completion;
			readonly ParentalLockUnity.IStateChangeListener previousListener;

			public Check(ParentalLockUnity gate, Action<bool> completion) {
				this.gate = gate;
				this.completion = completion;
				// The previous listener is saved here, before Start replaces it, so End can hand
				// the gate back.
				previousListener = gate.StateChangeListener;
			}

			public void Start() {
				gate.StateChangeListener = this;
				gate.Show();
			}

			public void ParentalLockAfterStateChange(ParentalLockUnity.State from, ParentalLockUnity.State to) {
				switch (to) {
				case ParentalLockUnity.State.Showing:
					gate.ResetDigits();
					break;
				case ParentalLockUnity.State.Failure:
					gate.Shake();
					break;
				case ParentalLockUnity.State.Success:
					End(true);
					break;
				case ParentalLockUnity.State.Cancelled:
				// A wrong answer first shakes the gate. The check ends false only once the shake
				// finishes, so one failure ends the check.
				case ParentalLockUnity.State.ShakingFinished:
					End(false);
					break;
				}
			}

			void End(bool success) {
				gate.StateChangeListener = previousListener;
				gate.Hide();
				completion(success);
			}
		}
	}
}
