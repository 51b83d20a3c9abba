using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidPlugins;
using Host;
using MelreDor;
using UnityEngine;
using Xunit;

public class SdkTests
{
	static string[] Events() { return File.ReadAllLines(AnalyticsService.Tracker.FilePath); }

	static void AnswerGate(Player player, bool right)
	{
		string[] names = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
		string[] words = ParentalLockUnity.Instance.Challenge.text.Split(", ");
		for (int i = 0; i < words.Length; i++)
			player.Click("Digit" + ((System.Array.IndexOf(names, words[i]) + (right || i > 0 ? 0 : 1)) % 10));
	}

	[Fact]
	public void TheHomeGuiCountsTheLaunchShowsSettingsAndTheGateGuardsThem()
	{
		NativeBridge.Calls.Clear();
		Player player = Run.Fresh("StartScreen");
		player.Wait(1.5f);
		Assert.Equal(ControllerState.Visible, Controller.Instance.State);
		Assert.Equal(1, PlayerPrefs.GetInt("numberOfLaunches"));
		Assert.Contains(Events(), l => l.Contains("\"App Started\"") && l.Contains("\"count\":1"));
		Assert.True(NativeBridge.Tiles["settings"]);

		player.Send("MelreDor", "OnSettingsTap", null);
		Assert.Contains(Events(), l => l.Contains("Settings - Clicks Home Screen Icon"));
		Assert.True(GameObject.Find("ParentalLock"));
		AnswerGate(player, false);
		player.Wait(1);
		Assert.False(GameObject.Find("ParentalLock"));
		Assert.DoesNotContain(NativeBridge.Calls, c => c.StartsWith("ShowSettings"));

		player.Send("MelreDor", "OnSettingsTap", null);
		AnswerGate(player, true);
		Assert.Contains("ShowSettings {\"sound_enabled\":1,\"save_snapshots_enabled\":1,\"parents_enabled\":1}", NativeBridge.Calls);
		Assert.Contains(Events(), l => l.Contains("Lock Screen - Impression") && l.Contains("\"unlocks\":\"yes\""));
		Assert.Null(GameObject.Find("AK Finger Gestures Initializer(Clone)"));

		player.Click("ShopButtonButton");
		player.Wait(0.5f);
		player.Click("BuyButton");
		Assert.True(GameObject.Find("ParentalLock"));
	}

	[Fact]
	public void EventsDeviceFactsProductInfoWebViewsAndTheLock()
	{
		Player player = Run.Fresh("StartScreen");
		player.Wait(1.5f);
		Assert.Contains(Events(), l => l.Contains("[IAP] - Upsell Banner Impression") && l.Contains("\"Location Name\":\"StartScreen\"") && l.Contains("CharacterHeads"));
		Dictionary<string, object> device = Facade.DeviceInfo();
		Assert.Equal(1024, device["ScreenWidth"]);
		Assert.Equal("Android", device["Platform"]);
		Assert.Equal(System.Runtime.InteropServices.RuntimeInformation.OSDescription, device["OperatingSystem"]);
		Assert.Equal(Version.Current, device["MelredorSdkVersion"]);
		Assert.Equal(device["Language"], Run.Find<Shop>("Shop").Locale);
		Assert.True(Facade.ProductInfo());

		Facade.TrackEvent("Sticker", new Dictionary<string, object> { { "colour", "red" } });
		Assert.Contains(Events(), l => l.Contains("\"[In App]-Sticker\"") && l.Contains("\"colour\":\"red\""));

		Facade.OpenWebView("https://example.com/page");
		player.Wait(1.5f);
		Assert.Equal(0f, AudioListener.volume, 2);
		Facade.CloseWebView();
		player.Wait(1.5f);
		Assert.True(AudioListener.volume >= 1f);

		bool? passed = null;
		Controller.Instance.ShowParentalLock(() => passed = true, () => passed = false);
		player.Click("GateCloseButton");
		Assert.False(passed);
		Controller.Instance.ShowParentalLock(() => passed = true, () => passed = false);
		AnswerGate(player, true);
		Assert.True(passed);
	}
}
