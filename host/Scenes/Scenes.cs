// The registry of the scenes the game loads and of the placeholders its resources need.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void Register()
		{
			Engine.Scenes["StartScreen"] = StartScreen;
			Engine.Scenes["LoaderScene"] = LoaderScene;
			Engine.Scenes["Salon"] = Salon;
			Engine.Scenes["CharacterSelection"] = CharacterSelection;
			Engine.Scenes["CharacterInstanceTest"] = CharacterInstanceTest;
			Engine.Scenes["NewCharacterSelection"] = NewCharacterSelection;
			Engine.Scenes["TestLoad"] = () => TestLoad(false);
			Engine.Scenes["TestLoadStartMenu"] = () => TestLoad(true);
			Characters.Register();
			Prefabs();
			Placeholders();
		}

		/// <summary>Blank art and silent sounds wherever the game loads them.</summary>
		static void Placeholders()
		{
			Resources.RegisterFolder("Sounds", path => new AudioClip(path.Substring(path.LastIndexOf('/') + 1), 1f));
			Resources.RegisterFolder("Shop", path => new AudioClip(path.Substring(path.LastIndexOf('/') + 1), 0.5f));
			Resources.RegisterFolder("Materials", path => new Material { name = path });
			Resources.RegisterFolder("PhotoBooth/Textures", path => new Texture2D(1024, 1024) { name = path.Substring(path.LastIndexOf('/') + 1) });
		}

		static void LoaderScene()
		{
			Build.Object("SceneLoader").Add<SceneLoader>();
		}

		/// <summary>The object that turns touches into finger events, in every scene.</summary>
		static void Fingers()
		{
			Build.Object("FingerGestures").Add<FingerGestures>();
		}
	}
}
