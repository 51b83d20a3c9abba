/*
 * Covers the salon's side features: leaving by the home button or Escape, the wall clock and
 * outdoor colour, passers-by outside the window, the radio, and the debug save button whose file
 * loads back as a haircut. Salon.Start runs Run.Fresh on the Salon scene and waits two seconds
 * before each check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class SalonExtrasTests
{
	[Fact]
	public void HomeFadesBackToTheStartScreenAndEscapeHidesAVisibleShopFirst()
	{
		Player player = Salon.Start();
		player.Tap(player.PointOf("SalonHomeButtonHigh"));
		player.Wait(0.5f);
		Assert.Equal("StartScreen", Engine.ActiveScene);

		player = Salon.Start();
		player.Click("ShopButtonButton");
		player.Wait(0.5f);
		// Thirty Escape frames with the shop open only close the shop; the scene stays Salon, and
		// one more Escape leaves it.
		for (int i = 0; i < 30; i++) player.Frame(KeyCode.Escape);
		player.Wait(0.5f);
		Assert.False(Run.Find<Shop>("Shop").IsVisible);
		Assert.Equal("Salon", Engine.ActiveScene);
		player.Frame(KeyCode.Escape);
		player.Wait(0.5f);
		Assert.Equal("StartScreen", Engine.ActiveScene);
	}

	[Fact]
	public void TheClockAndTheOutdoorsFollowTheTimeOfDay()
	{
		Salon.Start();
		DateTime now = DateTime.Now;
		// Hour-arm angle from local time, wrapping at 12: at 3:30 it is (3 + 0.5) / 12 * 360 = 105
		// degrees.
		float hours = (now.Hour % 12 + now.Minute / 60f) / 12f * 360f;
		// Adding 540 and taking 180 maps the difference into [-180, 180), so an arm at 359 against
		// an expected 1 gives -2, not 358.
		float difference = (GameObject.Find("HoursArm").transform.rotation.eulerAngles.z - hours + 540f) % 360f - 180f;
		Assert.InRange(difference, -1f, 1f);
		Assert.Equal(SharedGameState.Instance.outdoorColor, GameObject.Find("OutdoorWalls").GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void PassersByCrossOutsideTheWindowOnePerDirectionAndLane()
	{
		Player player = Run.Fresh("Salon");
		Vector3 spawn2 = Run.Find<OutdoorObjects>("OutdoorObjects").spawnPosition2;
		OutdoorObject passerBy = UnityEngine.Object.FindObjectsOfType<OutdoorObject>().First();
		Assert.Equal(SharedGameState.Instance.outdoorColor, passerBy.mesh.GetComponent<Renderer>().material.color);
		Assert.True(passerBy.GetComponent<AudioSource>().isPlaying);
		Vector3 start = passerBy.transform.position;
		HashSet<OutdoorObject> seen = new HashSet<OutdoorObject>();
		float outdoors = GameObject.Find("OutdoorWalls").transform.position.z, wall = GameObject.Find("Clock").transform.position.z;
		// Over ten seconds of frames there are one or two passers-by at a time, each kept in depth
		// between the outdoor wall and the clock's wall.
		for (int i = 0; i < 10 * Player.FramesPerSecond; i++)
		{
			OutdoorObject[] all = UnityEngine.Object.FindObjectsOfType<OutdoorObject>();
			Assert.InRange(all.Length, 1, 2);
			foreach (OutdoorObject o in all)
			{
				Assert.InRange(o.transform.position.z, outdoors, wall);
				// Checked once per passer-by, when first seen: one within 0.5 of spawnPosition2 on
				// x must be going left, any other must not.
				if (seen.Add(o)) Assert.Equal(Mathf.Abs(o.transform.position.x - spawn2.x) < 0.5f, o.goingLeft);
			}
			player.Frame();
		}
		// The first passer-by has either been destroyed, which Unity's bool conversion reports as
		// false, or moved from where it started.
		Assert.True(!passerBy || passerBy.transform.position != start);
	}

	[Fact]
	public void TheRadioToggles()
	{
		Player player = Salon.Start();
		AudioSource radio = Run.Find<AudioSource>("Radio");
		player.Tap(player.PointOf("Radio"));
		Assert.True(radio.isPlaying);
		player.Tap(player.PointOf("Radio"));
		Assert.False(radio.isPlaying);
	}

	[Fact]
	public void TheSaveButtonWritesAHaircutThatLoadsBackTheSame()
	{
		Player player = Salon.Start();
		Hair hair = Salon.FrontStrand();
		hair.curlFactor = 0.2899f;
		hair.length = 0.7199f;
		hair.tipColor = new Color32(10, 200, 30, 255);
		Run.Find<SaveHair>("Debug").showSaveButton = true;
		// A tap 50 pixels in from the left and 25 below the top edge must write hair.txt once the
		// save button is shown.
		player.Tap(new Vector2(50, Screen.height - 25));
		string saved = Path.Combine(Application.persistentDataPath, "hair.txt");
		Assert.True(File.Exists(saved));

		byte[] haircut = File.ReadAllBytes(saved);
		// Registers the saved bytes as HairCuts/Saved and names that haircut current, so
		// restarting Salon builds the strands from the file.
		Resources.Register("HairCuts/Saved", () => new TextAsset(haircut));
		SharedGameState.Instance.currentHaircut = "Saved";
		player.Start("Salon");
		player.Wait(0.1f);
		Hair loaded = Salon.Holder.hairs.First(h => h.name == hair.name);
		// Compared at two places, so a stored 0.2899 and a rounded 0.29 both pass.
		Assert.Equal(0.29f, loaded.curlFactor, 2);
		Assert.Equal(0.72f, loaded.length, 2);
		Assert.Equal(new Color32(10, 200, 30, 255), loaded.tipColor);
	}
}
