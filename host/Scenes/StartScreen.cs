// The start screen: the play button, the character photos and their renderer, the home button, the
// camera group with its two clips, the logo and the music, and the shop.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The number of frames sets how many characters the start screen shows, so
		/// Characters.Names needs at least four entries.
		/// </summary>
		public static readonly string[] PhotoFrames = { "PhotoFrame1", "PhotoFrame2", "PhotoFrame3", "PhotoFrame4" };

		static void StartScreen()
		{
			GameObject cameraGroup = Build.Object("CameraGroup");
			// These are the camera group's two moves: toward the characters and back toward the
			// play button, each 1.5 seconds long.
			cameraGroup.Clips(Build.Clip("StartScreenCameraToCharacters", 1.5f), Build.Clip("StartScreenCameraToPlayButton", 1.5f));
			GameObject mainCamera = Build.Object("Main Camera", cameraGroup, 0, 1, 5).Tagged("MainCamera");
			mainCamera.transform.localRotation = Quaternion.Euler(0, 180, 0);
			mainCamera.Add<Camera>();
			mainCamera.Add<AudioListener>();

			GameObject play = Build.Object("PlayButton", null, 0, 0.2f, 0).Box(1.2f, 0.5f);
			play.Clips(Build.Clip("button_highlighted", 0.2f), Build.Clip("button_normal", 0.2f), Build.Clip("button_select", 0.3f));
			PlayButton playButton = play.Add<PlayButton>();

			GameObject back = Build.Object("BackButton", null, 3.2f, 3.2f, 0).Box(0.5f, 0.5f);
			back.Clips(Build.Clip("button_select", 0.3f));
			back.Add<AutoPlacement>(a => a.padding = new Vector2(20, 20));

			GameObject renderCharacters = Build.Object("RenderCharacters");
			// RenderNode sits at x = 100, away from the visible scene. Its camera is disabled, so
			// it does not render every frame by itself, and it is handed to PhotoRenderer as the
			// camera it uses for the photos.
			GameObject renderNode = Build.Object("RenderNode", null, 100, 0, 0);
			GameObject renderCameraObject = Build.Object("RenderCamera", renderNode, 0, 0.4f, 2);
			renderCameraObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
			Camera renderCamera = renderCameraObject.Add<Camera>(c => c.enabled = false);
			renderCameraObject.Add<RenderTextureCamera>();
			GameObject[] frames = new GameObject[PhotoFrames.Length];
			for (int i = 0; i < frames.Length; i++)
			{
				string model = Characters.Names[i];
				// The frame x position is -2.4 + 1.6 * (i % 2). For i = 0 this gives -2.4, for i =
				// 1 it gives -0.8, for i = 2 it gives -2.4 and for i = 3 it gives -0.8, all at y =
				// 2. Frames 0 and 2 therefore share a position, as do frames 1 and 3.
				frames[i] = Build.Object(PhotoFrames[i], renderCharacters, -2.4f + 1.6f * (i % 2), 2f, 0).Box(1.2f, 1.5f);
				GameObject photo = Build.Object("Photo", frames[i]).Quad();
				frames[i].Add<CharacterPhoto>(p =>
				{
					p.photo = photo;
					p.model = model;
					p.haircut = Characters.Haircut(model, false);
					p.haircutLow = Characters.Haircut(model, true);
					// The sound name is the lower-cased model name between Sounds/ and _select, so
					// a model named X gives Sounds/x_select.
					p.selectSoundName = "Sounds/" + model.ToLowerInvariant() + "_select";
					p.characterOffsetY = -0.3f;
					p.freemiumState = i < 2 ? FreemiumState.Free : FreemiumState.Premium;
				});
			}
			renderCharacters.Add<PhotoRenderer>(r => { r.photoFrames = frames; r.renderCamera = renderCamera; r.renderNode = renderNode; });
			renderCharacters.Add<FadeInStartScene>();

			// CoverPlane is a child of the main camera, one unit in front of it, so it moves with
			// the camera group.
			Build.Object("CoverPlane", mainCamera, 0, 0, 1).Quad();
			GameObject logo = Build.Object("HS2_logo", null, 0, 3, 0).Quad().Box(2, 0.6f);
			logo.Clips(Build.Clip("logo_enter", 2f));
			logo.Add<ColliderButton>();
			Build.Object("MultitouchDisabler").Add<MultitouchDisabler>();
			Build.Object("AmbientMusic").Add<AmbientMusic>();
			Fingers();
			Shop shop = Shop();

			GameObject controllerObject = Build.Object("StartScreenController");
			// The two home-button textures use fixed pixel rects: 48 pixels square at (10, 10) and
			// 80 pixels square at (20, 20).
			GUITexture low = Build.GuiTexture("HomeButtonLow", controllerObject, new Rect(10, 10, 48, 48));
			GUITexture high = Build.GuiTexture("HomeButtonHigh", controllerObject, new Rect(20, 20, 80, 80));
			high.gameObject.Add<LocalizedGUITexture>(l =>
			{
				l.languages = new[] { "German", "French" };
				// The textures are listed in the same order as languages. Any other language uses
				// defaultTexture.
				l.textures = new[] { new Texture2D(96, 80) { name = "home_de" }, new Texture2D(96, 80) { name = "home_fr" } };
				l.defaultTexture = new Texture2D(80, 80) { name = "home" };
			});
			// The controller is given every object it drives, including the shop built above.
			StartScreenController controller = controllerObject.Add<StartScreenController>(c =>
			{
				c.playButton = play;
				c.homeButtonLow = low;
				c.homeButtonHigh = high;
				c.camerGroup = cameraGroup;
				c.renderCharacters = renderCharacters;
				c.shop = shop;
			});
			// BackButton is added only after the controller exists, because it needs the
			// controller's reference.
			back.Add<BackButton>(b => b.startScreenController = controller);
		}
	}
}
