using System;
using UnityEngine;

public static class State
{
	/// <summary>
	/// The states are flags. The state changes to next when every flag it holds is among the
	/// expected ones, so the empty (unknown) state may always change; otherwise it logs a warning,
	/// stays as it is and returns false.
	/// </summary>
	public static bool AssertAndChangeState<T>(ref T state, T expected, T next) where T : struct, Enum
	{
		long current = Convert.ToInt64(state);
		if ((current & Convert.ToInt64(expected)) != current) {
			Debug.LogWarning("State is " + state + ", expected " + expected + " to change to " + next);
			return false;
		}
		state = next;
		return true;
	}

	/// <summary>
	/// True when any of the flags is set in value.
	/// </summary>
	public static bool IsSet<T>(this T value, T flags) where T : struct, Enum
	{
		return (Convert.ToInt64(value) & Convert.ToInt64(flags)) != 0;
	}
}
