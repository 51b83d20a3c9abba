/*
 * Checks single-purpose behaviours across three scenes in one test. These are the start screen's
 * home texture, back-button corner and single touch, and a render camera that reports a finished
 * render only after StartRender. It also checks salon multitouch, the FPS label, the button press
 * scale and click sound, and the new picker's home button.
 */
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class SmallBehaviourTests
{
	[Fact]
	public void EachSmallBehaviourDoesItsOneThing()
	{
		Player player = Run.Fresh("StartScreen");
		Assert.Equal("home", Run.Find<GUITexture>("HomeButtonHigh").texture.name);
		Vector2 corner = Camera.main.WorldToScreenPoint(GameObject.Find("BackButton").transform.position);
		// The back button sits 20 units in from the top-left corner of a 320-wide layout, scaled
		// to the screen: 64 pixels on a 1024-wide one.
		Assert.True(Vector2.Distance(new Vector2(20 * Screen.width / 320f, Screen.height - 20 * Screen.width / 320f), corner) < 0.5f);
		Assert.False(Input.multiTouchEnabled);

		Camera renderCamera = Run.Find<Camera>("RenderCamera");
		RenderTextureCamera render = renderCamera.GetComponent<RenderTextureCamera>();
		renderCamera.Render();
		Assert.False(render.didFinishRender);
		render.StartRender();
		renderCamera.Render();
		Assert.True(render.didFinishRender);

		player = Salon.Start();
		Assert.True(Input.multiTouchEnabled);
		// The FPS label shows 1 / smoothDeltaTime with one decimal and grouped thousands.
		Assert.Equal((1f / Time.smoothDeltaTime).ToString("#,##0.0"), Run.Find<GUIText>("FPS").text);

		ButtonScaleFx button = Run.Find<ButtonScaleFx>("ShopButtonButton");
		Vector3 scale = button.transform.localScale;
		button.OnPointerDown(new PointerEventData());
		// A press scales the button by 1.1 and release restores the scale exactly.
		Assert.Equal(scale * 1.1f, button.transform.localScale);
		button.OnPointerUp(new PointerEventData());
		Assert.Equal(scale, button.transform.localScale);
		player.Click("ShopButtonButton");
		player.Wait(0.5f);
		player.Click("BuyButton");
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "ui_button_pressed");

		player = Run.Fresh("NewCharacterSelection");
		player.Wait(0.5f);
		player.Tap(player.PointOf("HomeButton"));
		player.Wait(0.5f);
		Assert.Equal("StartScreen", Engine.ActiveScene);
	}
}
