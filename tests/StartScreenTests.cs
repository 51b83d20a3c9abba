/*
 * Follows the start screen from load: the cover keeps its flash while each photo frame gets its
 * own render texture, then the cover plane goes and logo and music play. Play moves the camera to
 * the photos. Escape first closes an open shop, then moves back, and a later press quits.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class StartScreenTests
{
	[Fact]
	public void PhotosAreRenderedInTurnThenTheScreenUncovers()
	{
		Player player = Run.Fresh("StartScreen");
		FadeInStartScene cover = Run.Find<FadeInStartScene>("RenderCharacters");
		Assert.True(cover.keepFlash);
		player.Wait(2);

		PhotoRenderer renderer = Run.Find<PhotoRenderer>("RenderCharacters");
		Texture[] photos = renderer.photoFrames.Select(f => f.GetComponent<CharacterPhoto>().photo.GetComponent<Renderer>().sharedMaterial.mainTexture).ToArray();
		Assert.All(photos, t => Assert.IsType<RenderTexture>(t));
		// No two frames share a texture.
		Assert.Equal(photos.Length, photos.Distinct().Count());
		// In a fresh free game the first two frames take touches and the third is inactive.
		Assert.All(renderer.photoFrames.Take(2), f => Assert.True(f.GetComponent<Collider>().enabled));
		Assert.False(renderer.photoFrames[2].activeSelf);
		Assert.Null(GameObject.Find("CoverPlane"));
		Assert.False(cover.keepFlash);
		Assert.True(SharedGameState.Instance.didShowStartScreen);
		Assert.Equal(1f, Run.Find<Animation>("HS2_logo")["logo_enter"].speed);
		AudioSource[] music = Run.Find<AmbientMusic>("AmbientMusic").GetComponents<AudioSource>();
		Assert.Equal("hs2_jingle", music[0].clip.name);
		Assert.Equal("hs2_drumloop", music[1].clip.name);
		Assert.True(music[1].isPlaying && music[1].loop);
		// Run.Fresh cleared Debug.Errors, so only errors logged since this start count.
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void PlayShowsThePhotosAndBackReturnsThenQuits()
	{
		Player player = Run.Fresh("StartScreen");
		player.Wait(1.5f);
		Animation cameraGroup = Run.Find<Animation>("CameraGroup");

		player.Tap(player.PointOf("PlayButton"));
		Assert.True(cameraGroup.IsPlaying("StartScreenCameraToCharacters"));
		player.Wait(2);
		Assert.True(Run.Find<GUITexture>("HomeButtonHigh").enabled);

		Shop shop = Run.Find<Shop>("Shop");
		player.Drag(player.PointOf("HomeButtonHigh"), new Vector2(512, 700), 5);
		Assert.False(shop.IgnoresTouch);
		player.Click("ShopButtonButton");
		player.Wait(0.5f);
		// Thirty Escape frames only close the shop and start no camera animation.
		for (int i = 0; i < 30; i++) player.Frame(KeyCode.Escape);
		player.Wait(0.5f);
		Assert.False(shop.IsVisible);
		Assert.False(cameraGroup.isPlaying);

		player.Frame(KeyCode.Escape);
		Assert.True(cameraGroup.IsPlaying("StartScreenCameraToPlayButton"));
		for (int i = 0; i < 120; i++) player.Frame(KeyCode.Escape);
		player.Frame();
		// After 120 more Escape frames and one frame without the key the player has not quit; the
		// next Escape frame quits.
		Assert.False(player.Quit);

		player.Frame(KeyCode.Escape);
		Assert.True(player.Quit);
	}
}
