/*
 * Drives the accessory page through simulated touches and checks where accessories end up. Each
 * test starts the salon, turns three pages and works in screen coordinates from the main camera.
 * Carry is the shared drag: press on the item, sweep toward a target that is read again at every
 * step, close the remaining gap, release.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class AccessoryTests
{
	static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	/// <summary>Picks the item up, carries it until it sits on the target, and lets go.</summary>
	static void Carry(Player player, GameObject item, System.Func<Vector3> target)
	{
		player.Down(0, OnScreen(item.transform.position));
		player.Move(0, OnScreen(target()), 30);
		// The item need not sit under the finger, so three short moves each add the remaining
		// screen gap between target and item to the finger's position.
		for (int i = 0; i < 3; i++)
		{
			Vector2 error = OnScreen(target()) - OnScreen(item.transform.position);
			player.Move(0, FingerGestures.GetFinger(0).Position + error, 5);
		}
		player.Up(0);
	}

	[Fact]
	public void TrayItemsSnapToStrandsOrSitOnTheHatAndAShortTapDiscardsThem()
	{
		Player player = Salon.Start();
		for (int i = 0; i < 3; i++) Salon.NextPage(player);
		Accessories box = Run.Find<Accessories>("AccessoryBox");
		AccessoryGroup bows = box.freeAccessoryGroups[0];
		GameObject bow = bows.currentGameObject;
		Hair hair = Salon.FrontStrand();

		// A drop on a strand point parents the bow to that strand and registers it; the group then
		// offers a fresh bow, used for the back strand.
		Carry(player, bow, () => hair.transform.TransformPoint(hair.p[2]));
		Accessory accessory = bow.GetComponent<Accessory>();
		Assert.Equal(hair.transform, bow.transform.parent);
		Assert.Contains(accessory, hair.accessories.Cast<Accessory>());
		Assert.NotNull(bows.currentGameObject);
		Assert.NotEqual(bow, bows.currentGameObject);
		Hair back = Salon.Holder.hairs.First(h => h.isBackHair);
		GameObject backBow = bows.currentGameObject;
		Carry(player, backBow, () => back.transform.TransformPoint(back.p[2]));
		Assert.Equal(back.transform, backBow.transform.parent);

		Vector3 before = bow.transform.position, backBefore = backBow.transform.localPosition;
		// Both strands are made to drop for ten frames with ten hair updates queued; the bows must
		// move along, the back bow even relative to its strand.
		Salon.Holder.hairs.ToList().ForEach(h => { h.goDownFramesLeft = 10; });
		Salon.Holder.hairUpdates = 10;
		player.Wait(0.3f);
		Assert.NotEqual(before, bow.transform.position);
		Assert.NotEqual(backBefore, backBow.transform.localPosition);

		GameObject hat = box.freeAccessoryGroups[1].currentGameObject;
		Carry(player, hat, () => GameObject.Find("HatsCollider").transform.position);
		Assert.Equal(GameObject.Find("HatsCollider").transform, hat.transform.parent);
		Assert.True(hat.GetComponent<Accessory>().isInstalled);

		// A short tap discards the installed hat, and its bool conversion is false once it is
		// destroyed.
		player.Tap(OnScreen(hat.transform.position));
		player.Wait(1);
		Assert.False(hat);
	}

	[Fact]
	public void TwoFingersScaleWithinTheLimitsAndTwist()
	{
		Player player = Salon.Start();
		for (int i = 0; i < 3; i++) Salon.NextPage(player);
		GameObject star = Run.Find<Accessories>("AccessoryBox").freeAccessoryGroups[0].currentGameObject;
		Vector2 at = OnScreen(star.transform.position);

		player.Down(0, at);
		// The second finger starts 50 px right of the first and ends 400 px above it: the gap
		// grows eightfold and turns vertical, so scale stops at the maximum and the star rotates.
		player.Move(0, at + new Vector2(0, 200), 30);
		Vector2 held = FingerGestures.GetFinger(0).Position;
		player.Down(1, held + new Vector2(50, 0));
		player.Move(1, held + new Vector2(0, 400), 30);
		Assert.Equal(star.GetComponent<Accessory>().maxAccessoryScale, star.transform.localScale.x, 3);
		Assert.NotEqual(0f, star.transform.rotation.eulerAngles.z, 0);
		// A 2 px gap shrinks the distance, so scale stops at the minimum.
		player.Move(1, held + new Vector2(2, 0), 30);
		Assert.Equal(star.GetComponent<Accessory>().minAccessoryScale, star.transform.localScale.x, 3);
		player.Up(1);
		player.Up(0);
	}

	[Fact]
	public void TableAccessoriesAreCopiedOffTheTableOntoAStrand()
	{
		Player player = Salon.Start();
		for (int i = 0; i < 3; i++) Salon.NextPage(player);
		GameObject tableStar = GameObject.Find("TableStar");
		Hair hair = Salon.FrontStrand();
		player.Down(0, OnScreen(tableStar.transform.position));
		// Pressing a table accessory hides it and creates exactly one copy pointing back to it;
		// only the copy travels onto the strand.
		Assert.False(tableStar.activeSelf);
		Accessory star = Object.FindObjectsOfType<Accessory>().Single(a => a.parentAccessory == tableStar);
		player.Move(0, OnScreen(hair.transform.TransformPoint(hair.p[2])), 30);
		Assert.True(star.didLeaveTable);
		player.Up(0);
		Assert.Equal(hair.transform, star.transform.parent);
	}
}
