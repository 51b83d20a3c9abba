/*
 * Checks the start screen's links to the platform side: the launch count, the settings tile behind
 * the parental gate, shop events and device facts, the audio fade around a web view, and the
 * controller's lock callbacks. Events reads the tracker file, and the tests search its lines for
 * substrings.
 */
using System.Collections.Generic;
using System.IO;
using AndroidPlugins;
using Host;
using MelreDor;
using UnityEngine;
using Xunit;

public class SdkTests
{
	static string[] Events() { return File.ReadAllLines(AnalyticsService.Tracker.FilePath); }

	[Fact]
	public void TheHomeGuiCountsTheLaunchShowsSettingsAndTheGateGuardsThem()
	{
		// Cleared before Run.Fresh, which leaves this list alone, so only calls from this run are
		// seen.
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
		// A wrong first digit closes the gate within a second and settings never open.
		Salon.AnswerGate(player, false);
		player.Wait(1);
		Assert.False(GameObject.Find("ParentalLock"));
		Assert.DoesNotContain(NativeBridge.Calls, c => c.StartsWith("ShowSettings"));

		player.Send("MelreDor", "OnSettingsTap", null);
		Salon.AnswerGate(player, true);
		// The right answer opens settings with sound, snapshots and parents flags, each passed as
		// 1.
		Assert.Contains("ShowSettings {\"sound_enabled\":1,\"save_snapshots_enabled\":1,\"parents_enabled\":1}", NativeBridge.Calls);
		Assert.Contains(Events(), l => l.Contains("Lock Screen - Impression") && l.Contains("\"unlocks\":\"yes\""));
		Assert.Null(GameObject.Find("AK Finger Gestures Initializer(Clone)"));
	}

	[Fact]
	public void ShopEventsAndDeviceFactsReachTheShop()
	{
		Player player = Run.Fresh("StartScreen");
		player.Wait(1.5f);
		Assert.Contains(Events(), l => l.Contains("[IAP] - Upsell Banner Impression") && l.Contains("\"Location Name\":\"StartScreen\"") && l.Contains("CharacterHeads"));
		Dictionary<string, object> device = Facade.DeviceInfo();
		Assert.Equal(1024, device["ScreenWidth"]);
		Assert.Equal("Android", device["Platform"]);
		Assert.Equal(device["Language"], Run.Find<Shop>("Shop").Locale);
		Assert.True(Facade.ProductInfo());
	}

	[Fact]
	public void AnOpenWebViewFadesTheAudioOutAndBack()
	{
		Player player = Run.Fresh("StartScreen");
		player.Wait(1.5f);
		Facade.OpenWebView("https://example.com/page");
		player.Wait(1.5f);
		// Within 1.5 seconds of opening, the listener volume is 0 to two places, and within 1.5
		// seconds of closing it is back to at least 1.
		Assert.Equal(0f, AudioListener.volume, 2);
		Facade.CloseWebView();
		player.Wait(1.5f);
		Assert.True(AudioListener.volume >= 1f);
	}

	[Fact]
	public void TheControllersLockCallsTheFittingAction()
	{
		Player player = Run.Fresh("StartScreen");
		player.Wait(1.5f);
		bool? passed = null;
		Controller.Instance.ShowParentalLock(() => passed = true, () => passed = false);
		// Closing the gate runs the second action; a right answer runs the first.
		player.Click("GateCloseButton");
		Assert.False(passed);
		Controller.Instance.ShowParentalLock(() => passed = true, () => passed = false);
		Salon.AnswerGate(player, true);
		Assert.True(passed);
	}
}
