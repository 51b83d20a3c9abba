// The host's character prefabs (Characters/<model>, <model>_low and <model>_Sounds): a head with the
// face parts and hair strands the code looks up, and the character's animation clips. No art.
// Its axes are the world's, as the follow animations assume; the face looks to +z, the salon camera.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Characters
	{
		/// <summary>The start screen's characters: the first two are free, the others premium.</summary>
		public static readonly string[] Names = { "Havanna", "Mac", "Lola", "Bruno" };

		public static string Haircut(string model, bool low) { return model + "_Default" + (low ? "_low" : ""); }

		static readonly string[] faceParts = { "l_eyeball", "r_eyeball", "l_eyebrow", "r_eyebrow", "l_over_eye", "l_under_eye", "r_over_eye", "r_under_eye" };
		static readonly string[] posed = { "head", "face", "l_eyeball", "r_eyeball", "l_eyebrow", "r_eyebrow" };

		public static void Register()
		{
			foreach (string model in Names)
			{
				string name = model;
				Resources.Register("Characters/" + name, () => Engine.Asset(() => Character(name, 12, name == "Mac")));
				Resources.Register("Characters/" + name + "_low", () => Engine.Asset(() => Character(name + "_low", 6, name == "Mac")));
				Resources.Register("Characters/" + name + "_Sounds", () => Engine.Asset(() => Sounds(name)));
			}
		}

		/// <summary>Strands stand on an arc over the head, pointing outward; a bearded model has four more under the face.</summary>
		static GameObject Character(string model, int strands, bool beard)
		{
			GameObject root = Build.Object(model, null, 0, 1.45f, 0);
			List<AnimationClip> clips = new List<AnimationClip>
			{
				Build.Clip("enter", 1.5f), Build.Clip("select", 1.5f), Build.Clip("blink", 0.3f), Build.Clip("reaction1", 1f, WrapMode.Default, posed),
				Build.Clip("idle1", 3f, WrapMode.Loop, posed), Build.Clip("idle2", 3f, WrapMode.Loop, posed), Build.Clip("photo_faces", 2f)
			};
			foreach (string reaction in new[] { "blowdry", "razor", "face_spray", "shower", "style" })
			{
				clips.Add(Build.Clip(reaction + "_start", 0.5f, WrapMode.Default, posed));
				clips.Add(Build.Clip(reaction, 1f, WrapMode.Loop, posed));
			}
			Animation animation = root.Clips(clips.ToArray());
			animation.clip = clips[0];
			animation.playAutomatically = true;

			GameObject head = Build.Object("head", root, 0, 0.3f, 0);
			GameObject face = Build.Object("face", head, 0, 0, 0.05f);
			for (int i = 0; i < faceParts.Length; i++)
				Build.Object(faceParts[i], face, faceParts[i][0] == 'l' ? -0.08f : 0.08f, i < 2 ? 0.05f : 0.1f, 0.02f);
			Build.Object("HeadHairGroup", head).Quad();

			for (int i = 0; i < strands; i++)
			{
				float angle = -80f + 160f * i / (strands - 1);
				Strand(head, "Hair1_" + (i + 1).ToString("00"), "Hair1", angle, 0.3f, i % 3 == 0);
			}
			if (beard)
				for (int i = 0; i < 4; i++) Strand(face, "Beard1_" + (i + 1), "Beard1", 160f + 13f * i, 0.25f, false);
			return root;
		}

		static void Strand(GameObject parent, string name, string tag, float angle, float radius, bool back)
		{
			float a = angle * Mathf.Deg2Rad;
			GameObject strand = Build.Object(name, parent, Mathf.Sin(a) * radius, Mathf.Cos(a) * radius, back ? -0.01f : 0.01f).Tagged(tag);
			strand.transform.localRotation = Quaternion.Euler(0, 0, -angle);
			strand.transform.localScale = Vector3.one * 0.05f;
			strand.Add<HairInfo>(h =>
			{
				h.rootColor = new Color32(60, 40, 20, 255);
				h.baseColor = new Color32(120, 80, 40, 255);
				h.centerColor1 = new Color32(140, 95, 50, 255);
				h.centerColor2 = new Color32(160, 110, 60, 255);
				h.tipColor = new Color32(180, 130, 70, 255);
				h.hairVariance = 20;
				h.isBackHair = back;
			});
		}

		static GameObject Sounds(string model)
		{
			GameObject go = Build.Object(model + "_Sounds");
			go.Add<CharacterSounds>(s =>
			{
				foreach (string animation in new[] { "enter", "razor_start", "face_spray_start", "shower_start", "style_start", "blink", "reaction1" })
					s.soundInformation.Add(new CharacterSoundInfo { animationName = animation, soundName = model.ToLowerInvariant() + "_" + animation, delay = 0.1f });
			});
			return go;
		}
	}
}
