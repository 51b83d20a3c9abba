using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game anew for each test, as a new process would: no objects, no shared or quitting state, empty saved data.</summary>
public static class Run
{
	static readonly string data = Path.Combine(Path.GetTempPath(), "hairsalon-tests-" + Environment.ProcessId);

	public static Player Fresh(string scene)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		Engine.Restart();
		if (Directory.Exists(data)) Directory.Delete(data, true);
		PlayerPrefs.Reload();
		typeof(SharedGameState).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(MelreDor.Controller).GetProperty("IsQuitting").SetValue(null, false);
		Telvelix.IAP.IAPStore.Instance.SetPaidForTest(false);
		Debug.Errors.Clear();
		Player player = new Player();
		player.Start(scene);
		return player;
	}

	public static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " is not active");
		return go.GetComponent<T>();
	}
}
