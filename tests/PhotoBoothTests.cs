/*
 * Covers the photo booth page, two page turns from the start screen. The tests tap the booth's
 * buttons and check the flash, the picture saved in the Android gallery plugin's folder, the
 * analytics log, the cycling wallpaper and the webcam, which must stop whenever its view is left.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

public class PhotoBoothTests
{
	static Player PhotoPage()
	{
		Player player = Salon.Start();
		Salon.NextPage(player);
		Salon.NextPage(player);
		return player;
	}

	static string Gallery { get { return AndroidPlugins.AndroidGallery.Folder; } }

	[Fact]
	public void ASnapshotFlashesIsSavedSlidesOutAndATouchEndsIt()
	{
		Player player = PhotoPage();
		player.Tap(player.PointOf("Camera"));
		// During a snapshot the select button can't be found, the wallpaper ignores taps and touch
		// input is off.
		Assert.NotNull(GameObject.Find("Camera").GetComponent<Flash>());
		Assert.False(GameObject.Find("SelectCharacterButton"));
		Assert.False(GameObject.Find("Wallpaper").GetComponent<Collider>().enabled);
		Assert.True(GameObject.Find("TouchHandler").GetComponent<TouchHandler>().disableTouch);
		player.Wait(0.2f);
		// After 0.2 s exactly one PNG is in the gallery, and the analytics file holds a screenshot
		// event naming the character.
		string[] photos = Directory.GetFiles(Gallery, "*.png");
		Assert.Single(photos);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(photos[0])[..4]);
		Assert.Contains(File.ReadAllLines(AnalyticsService.Tracker.FilePath), l => l.Contains("[In App]-Character Screenshot Taken") && l.Contains("Havanna"));

		player.Wait(1.5f);
		Assert.True(Run.Find<Animation>("photobooth_photo").IsPlaying("photo_slide"));
		player.Wait(2.2f);
		// Once the photo has slid out, one touch anywhere ends the snapshot; 1.5 s later the
		// photo's component is gone and the controls and touch input are back.
		player.Down(0, new Vector2(500, 400));
		player.Up(0);
		player.Wait(1.5f);
		Assert.Null(GameObject.Find("photobooth_photo").GetComponent<PhotoBoothPhoto>());
		Assert.False(GameObject.Find("TouchHandler").GetComponent<TouchHandler>().disableTouch);
		Assert.True(GameObject.Find("SelectCharacterButton"));
		Assert.True(GameObject.Find("Wallpaper").GetComponent<Collider>().enabled);

		// With the save setting at 0 a second snapshot adds no file, so the count stays at one.
		PlayerPrefs.SetInt("save_snapshots_enabled", 0);
		player.Wait(2);
		player.Tap(player.PointOf("Camera"));
		player.Wait(0.2f);
		Assert.Single(Directory.GetFiles(Gallery, "*.png"));
	}

	[Fact]
	public void TheWallpaperCyclesTheWebcamShowsAndThePhotoRollShowsTheNewestPicture()
	{
		Player player = PhotoPage();
		Material wallpaper = GameObject.Find("PhotoBoothWallpaper").GetComponent<Renderer>().material;
		Assert.Equal("PhotoBoothBg1", SharedGameState.Instance.currentBackgroundName);
		// Six taps, 1.2 s apart, bring the name back to the first background.
		for (int i = 2; i <= 7; i++)
		{
			player.Tap(player.PointOf("Wallpaper"));
			player.Wait(1.2f);
		}
		Assert.Equal("PhotoBoothBg1", SharedGameState.Instance.currentBackgroundName);
		Assert.Equal("PhotoBoothBg1", wallpaper.mainTexture.name);

		player.Tap(player.PointOf("Webcam"));
		player.Wait(1.2f);
		WebCamTexture webcam = Assert.IsType<WebCamTexture>(wallpaper.mainTexture);
		Assert.True(webcam.isPlaying);
		player.Tap(player.PointOf("Wallpaper"));
		player.Wait(1.2f);
		Assert.False(webcam.isPlaying);
		Assert.Equal(1f, wallpaper.GetMatrix("_Rotation")[0, 0]);

		// A 40 by 30 picture is written to the gallery; a shown width of 40 identifies it as the
		// newest picture.
		Texture2D picture = new Texture2D(40, 30);
		File.WriteAllBytes(Path.Combine(Gallery, "picture.png"), picture.EncodeToPNG());
		player.Tap(player.PointOf("PhotoRoll"));
		player.Wait(1.2f);
		Texture2D shown = Assert.IsType<Texture2D>(wallpaper.mainTexture);
		Assert.Equal(40, shown.width);

		player.Tap(player.PointOf("Webcam"));
		player.Wait(1.2f);
		webcam = Assert.IsType<WebCamTexture>(wallpaper.mainTexture);
		player.Start("StartScreen");
		Assert.False(webcam.isPlaying);
	}

	[Fact]
	public void OnLowPolyDevicesTheWebcamStopsOffThePhotoPage()
	{
		// With 512 MB reported, the salon must load the character variant whose name ends in
		// _low(Clone).
		Environment.SetEnvironmentVariable("GAME_MEMORY_MB", "512");
		try
		{
			Player player = PhotoPage();
			Assert.EndsWith("_low(Clone)", Salon.Holder.character.name);
			player.Tap(player.PointOf("Webcam"));
			player.Wait(1.2f);
			WebCamTexture webcam = (WebCamTexture)GameObject.Find("PhotoBoothWallpaper").GetComponent<Renderer>().material.mainTexture;
			Salon.NextPage(player);
			Assert.False(webcam.isPlaying);
		}
		finally
		{
			// The variable is process-wide, so it is cleared even when an assertion fails, and
			// later tests do not inherit it.
			Environment.SetEnvironmentVariable("GAME_MEMORY_MB", null);
		}
	}
}
