// The host's prefabs that the salon instantiates: particles, the shampoo foam, accessories and
// the outdoor passers-by, the SDK's gesture object. No art.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Registers a builder under a Resources path, wrapped by Engine.Asset.
		/// </summary>
		static void Prefab(string path, System.Func<GameObject> build)
		{
			Resources.Register(path, () => Engine.Asset(build));
		}

		static void Prefabs()
		{
			// These prefabs emit 20 particles per second and do not loop.
			foreach (string name in new[] { "Particles/ShaveParticle", "Particles/ShampooBubbleParticle", "Particles/DripDropFromHair", "Particles/ShampooParticle", "Shop/PurchaseGlitter" })
				Prefab(name, () => { GameObject go = Build.Object(name); go.Particles(20, false); return go; });

			Prefab("Hair/ShampooPlane", () =>
			{
				GameObject foam = Build.Object("ShampooPlane").Quad();
				foam.Clips(Build.Clip("shampoo_bounce", 0.3f), Build.Clip("shampoo_destroy", 0.3f));
				return foam;
			});

			foreach (string name in new[] { "Bow", "Star", "Flower", "Hat", "Crown", "Glasses" })
			{
				string accessory = name;
				Prefab("Accessories/" + accessory, () =>
				{
					// Accessory prefabs use tag Accessory on layer 11, with a 0.2 by 0.2 by 0.05
					// box.
					GameObject go = Build.Object(accessory).Tagged("Accessory", 11).Box(0.2f, 0.2f, 0.05f).Quad();
					go.Add<AccessoryHolder>(h =>
					{
						h.accessoryName = accessory;
						// Hat, Crown and Glasses count as hats; only Glasses also counts as
						// glasses.
						h.isHat = accessory == "Hat" || accessory == "Crown" || accessory == "Glasses";
						h.isGlasses = accessory == "Glasses";
						h.minAccessoryScale = 0.5f;
						h.maxAccessoryScale = 2f;
					});
					return go;
				});
			}
			Prefab("Accessories/AccessoryShadow", () => Build.Object("AccessoryShadow").Quad());

			foreach (string name in new[] { "Car", "Bus", "Walker", "Dog" })
			{
				string passerBy = name;
				Prefab("OutdoorObjects/" + passerBy, () =>
				{
					GameObject go = Build.Object(passerBy);
					GameObject mesh = Build.Object(passerBy + "Mesh", go).Quad();
					// The mesh child starts its looping idle clip as soon as it is built.
					mesh.Clips(Build.Clip("idle", 1f, WrapMode.Loop)).Play("idle");
					// Vehicles move at speed 3, walkers and dogs at 1; the sound name is the
					// lower-cased prefab name, e.g. "bus".
					go.Add<OutdoorObject>(o => { o.mesh = mesh; o.soundClip = passerBy.ToLowerInvariant(); o.speed = passerBy == "Car" || passerBy == "Bus" ? 3 : 1; o.zOffsetLeft = -2.4f; o.zOffsetRight = -2.6f; });
					return go;
				});
			}

			// The object's name drops the folder part of the path.
			Prefab("AndroidGestures/AK Finger Gestures Initializer", () => { GameObject go = Build.Object("AK Finger Gestures Initializer"); go.Add<FingerGestures>(); return go; });
		}
	}
}
