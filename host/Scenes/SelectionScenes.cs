// The other selection screens and the test scenes: CharacterSelection and the CharacterInstanceTest it
// loads, NewCharacterSelection with its arrows, and TestLoad with and without startMenu.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Tagging the camera MainCamera lets Camera.main find it, which DetectButtonPress needs
		/// for its tap raycasts. The camera sits at (0, 1, 5) and is turned 180 degrees about Y, so
		/// it faces back toward the photos at z = 0. Fingers adds the finger-event object every
		/// selection scene uses.
		/// </summary>
		static GameObject SelectionCamera()
		{
			GameObject camera = Build.Object("Main Camera", null, 0, 1, 5).Tagged("MainCamera");
			camera.transform.localRotation = Quaternion.Euler(0, 180, 0);
			camera.Add<Camera>();
			camera.Add<AudioListener>();
			Fingers();
			return camera;
		}

		/// <summary>
		/// Photo index i is placed at x = 2.4 * i, so four photos sit at 0, 2.4, 4.8 and 7.2, and
		/// index must be within Characters.Names. Each photo stores both the high and low haircut,
		/// so the choice between them can wait until selection.
		/// </summary>
		static GameObject SelectionPhoto(string name, GameObject parent, int index)
		{
			string model = Characters.Names[index];
			GameObject photo = Build.Object(name, parent, 2.4f * index, 1, 0).Box(1.2f, 1.5f);
			photo.Add<CharacterPhoto>(p =>
			{
				p.photo = photo;
				p.model = model;
				p.haircut = Characters.Haircut(model, false);
				p.haircutLow = Characters.Haircut(model, true);
				p.freemiumState = FreemiumState.Free;
			});
			return photo;
		}

		static void CharacterSelection()
		{
			SelectionCamera();
			GameObject selection = Build.Object("CharacterSelection");
			// The photos are named Character1 to Character4, under one parent that carries the
			// selection component.
			for (int i = 0; i < 4; i++) SelectionPhoto("Character" + (i + 1), selection, i);
			selection.Add<CharacterSelection>();
		}

		static void CharacterInstanceTest()
		{
			SelectionCamera();
			// The prefab of the first character name is loaded and instantiated directly, without
			// any selection step.
			Object.Instantiate(Resources.Load("Characters/" + Characters.Names[0]));
		}

		static void NewCharacterSelection()
		{
			SelectionCamera();
			GameObject selection = Build.Object("NewCharacterSelection");
			for (int i = 0; i < 4; i++)
			{
				GameObject photo = SelectionPhoto("Character" + (i + 1), selection, i);
				// The still quad starts visible and the live quad inactive, and RenderCharacter
				// receives both.
				GameObject still = Build.Object("Still", photo).Quad();
				GameObject live = Build.Object("Live", photo).Quad().Inactive();
				Build.Object("Fur", photo).Particles(15);
				photo.Add<RenderCharacter>(r => { r.disabledCharacter = still; r.characterToRender = live; });
			}
			GameObject arrows = Build.Object("Arrows");
			Canvas canvas = arrows.Add<Canvas>();
			Image left = Build.Object("LeftArrow", arrows).Add<Image>();
			Image right = Build.Object("RightArrow", arrows).Add<Image>();
			GameObject home = Build.Object("HomeButton", null, -3, 2.5f, 0).Box(0.4f, 0.4f);
			home.Clips(Build.Clip("button_select", 0.3f));
			home.Add<LoadSceneButton>(b => b.sceneToLoad = "StartScreen");
			// The component is added last, once the home button, canvas and both arrows it is
			// given already exist.
			selection.Add<NewCharacterSelection>(n => { n.homeButton = home; n.arrowCanvas = canvas; n.leftArrow = left; n.rightArrow = right; });
		}

		static void TestLoad(bool startMenu)
		{
			SelectionCamera();
			// The startMenu flag is captured, so TestLoad and TestLoadStartMenu share this one
			// builder.
			Build.Object("TestLoad").Add<TestLoad>(t => t.startMenu = startMenu);
		}
	}
}
