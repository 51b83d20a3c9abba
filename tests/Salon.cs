using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>What the salon tests do again and again: start it, pick a tool, find strands on screen.</summary>
public static class Salon
{
	public static Player Start()
	{
		Player player = Run.Fresh("Salon");
		player.Wait(2);
		return player;
	}

	public static CharacterHolder Holder { get { return Run.Find<CharacterHolder>("SetupScene"); } }

	public static Vector2 OnScreen(Hair hair, int point)
	{
		return Camera.main.WorldToScreenPoint(hair.transform.TransformPoint(hair.p[point]));
	}

	/// <summary>The front strand whose middle point lies nearest the screen's centre line.</summary>
	public static Hair FrontStrand()
	{
		return Holder.hairs.Where(h => !h.isBackHair && !h.isBeard).OrderBy(h => Mathf.Abs(OnScreen(h, 2).x - Screen.width / 2)).First();
	}

	public static void Pick(Player player, string tool)
	{
		player.Tap(player.PointOf(tool));
		player.Wait(0.2f);
	}

	/// <summary>Swipes the table one page on: the finger moves left along the table's front edge.</summary>
	public static void NextPage(Player player)
	{
		player.Drag(new Vector2(700, 30), new Vector2(300, 30), 10);
		player.Wait(1.5f);
	}

	/// <summary>Buys premium through the shop, its parental gate and a store that the test itself set to paid.</summary>
	public static void BuyPremium(Player player)
	{
		Telvelix.IAP.IAPStore.Instance.SetPaidForTest(true);
		player.Click("ShopButtonButton");
		player.Wait(0.5f);
		player.Click("BuyButton");
		player.Wait(0.2f);
		AnswerGate(player, true);
		player.Wait(1);
		Assert.Equal(FreemiumState.Premium, SharedGameState.Instance.FreemiumState);
	}

	static readonly string[] digitNames = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

	/// <summary>Keys in the digits the gate writes out, or a wrong first digit.</summary>
	public static void AnswerGate(Player player, bool right)
	{
		string[] words = Run.Find<ParentalLockUnity>("ParentalLock").Challenge.text.Split(", ");
		for (int i = 0; i < words.Length; i++)
		{
			int digit = System.Array.IndexOf(digitNames, words[i]);
			if (!right && i == 0) digit = (digit + 1) % 10;
			player.Click("Digit" + digit);
		}
	}
}
