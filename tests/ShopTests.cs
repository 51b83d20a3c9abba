/*
 * Walks the shop from the salon. Opening it turns finger gestures off, and the gate turns away a
 * wrong answer. A right answer with an unpaid store shows an error, and closing brings the shop
 * button back. With a paid store, premium adds a fifth table page, swaps the spawn points and
 * changes the start screen's photos.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void TheGateShakesOffAWrongAnswerAndTheUnpaidStoreFails()
	{
		Player player = Salon.Start();
		Shop shop = Run.Find<Shop>("Shop");
		Vector3 at = GameObject.Find("ShopButton").transform.position;
		player.Click("ShopButtonButton");
		Assert.True(shop.IsVisible);
		Assert.False(FingerGestures.Instance.enabled);
		// Shown centred on x and in the lower half of the screen.
		Assert.Equal(Screen.width / 2f, shop.transform.position.x, 1);
		Assert.True(shop.transform.position.y < Screen.height / 2f);
		player.Wait(0.5f);
		// Half a second after opening, the shop button itself is gone.
		Assert.False(GameObject.Find("ShopButton"));
		Assert.Equal("Unlock everything in the salon!", Run.Find<UnityEngine.UI.Text>("BoxText").text);

		player.Click("BuyButton");
		Assert.NotEmpty(Run.Find<ParentalLockUnity>("ParentalLock").Challenge.text);
		Salon.AnswerGate(player, false);
		player.Wait(1);
		Assert.False(GameObject.Find("ParentalLock"));

		player.Click("BuyButton");
		Salon.AnswerGate(player, true);
		player.Wait(0.5f);
		Assert.False(GameObject.Find("ParentalLock"));
		Assert.Equal("Error", Run.Find<MessagePanel>("MessagePanel").Title.text);
		Assert.StartsWith("Something went wrong.", Run.Find<MessagePanel>("MessagePanel").Body.text);
		// The restore command throws ArgumentException, and the tier stays Free.
		Assert.Throws<System.ArgumentException>(() => player.Execute("send Shop RestorePremium"));
		Assert.Equal(FreemiumState.Free, SharedGameState.Instance.FreemiumState);

		player.Click("CloseButton");
		player.Wait(0.5f);
		Assert.False(shop.IsVisible);
		// Closing puts the shop button back where it was before opening.
		Assert.Equal(at, GameObject.Find("ShopButton").transform.position);
		Assert.True(FingerGestures.Instance.enabled);
	}

	[Fact]
	public void APaidPurchaseSwitchesTablePagesAccessoriesAndPhotosToPremium()
	{
		Player player = Salon.Start();
		// A free table holds four tool groups; premium makes five.
		Assert.Equal(4, Run.Find<ToolsTable>("ToolsTable").GetComponentsInChildren<ToolGroup>().Length);
		Assert.True(GameObject.Find("FreeSpawn1"));

		Salon.BuyPremium(player);
		Assert.Equal(5, Run.Find<ToolsTable>("ToolsTable").GetComponentsInChildren<ToolGroup>().Length);
		Assert.True(GameObject.Find("PremiumSpawn3"));
		Assert.False(GameObject.Find("FreeSpawn1"));
		Assert.False(GameObject.Find("ShopButton"));
		Assert.Contains(AnalyticsLines(), l => l.Contains("[IAP] - Purchase Success"));

		player.Start("StartScreen");
		player.Wait(2);
		string[] shown = Scenes.PhotoFrames.Where(f => GameObject.Find(f)).ToArray();
		// After the purchase, the start screen shows only the third and fourth photo frames.
		Assert.Equal(new[] { "PhotoFrame3", "PhotoFrame4" }, shown);
	}

	static string[] AnalyticsLines()
	{
		return System.IO.File.ReadAllLines(AnalyticsService.Tracker.FilePath);
	}
}
