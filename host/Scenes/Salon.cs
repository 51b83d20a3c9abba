// The salon: the camera rig the character rides on, the tools table and its pages, the photo booth,
// the accessory box, the surroundings, the sounds and particles the tools use, and the shop.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the salon scene as root objects; Shop() runs before the home and back buttons
		/// because both get the shop it returns.
		/// </summary>
		static void Salon()
		{
			GameObject cameraHolder = Build.Object("CameraHolder", null, 0, 1.6f, 2.3f);
			GameObject mainCamera = Build.Object("Main Camera", cameraHolder).Tagged("MainCamera");
			// Turned 180° about y, the camera looks toward -z, at the character's face, which
			// looks to +z.
			mainCamera.transform.localRotation = Quaternion.Euler(0, 180, 0);
			mainCamera.Add<Camera>();
			mainCamera.Add<AudioListener>();
			// These colliders ride on the holder; at its start (0, 1.6, 2.3) the head collider
			// sits at world (0, 1.75, 0), where a character's head stands: root y 1.45 plus head
			// 0.3.
			Build.Object("UseToolCollider", cameraHolder, 0, 0.3f, -2.8f).Tagged("Untagged", 10).Box(5, 1.8f, 0.05f);
			Build.Object("HeadCollider", cameraHolder, 0, 0.15f, -2.3f).Box(0.6f, 0.6f, 0.3f);
			// Hats, face and neck colliders share layer 2; the wide tool collider is on layer 10,
			// at world z -0.5, behind the head.
			Build.Object("HatsCollider", cameraHolder, 0, 0.45f, -2.3f).Tagged("Untagged", 2).Box(0.6f, 0.25f, 0.3f);
			Build.Object("FaceCollider", cameraHolder, 0, 0.1f, -2.25f).Tagged("Untagged", 2).Box(0.35f, 0.3f, 0.3f);
			Build.Object("NeckCollider", cameraHolder, 0, -0.3f, -2.3f).Tagged("Untagged", 2).Box(0.25f, 0.2f, 0.3f);
			Build.Object("SetupScene").Add<SetupScene>(s => s.cameraHolder = cameraHolder);
			Build.Object("Debug");

			Fingers();
			Shop shop = Shop();
			SalonSounds();
			SalonParticles();
			PhotoBooth(cameraHolder);
			ToolsTable(cameraHolder);
			Surroundings();

			GameObject home = Build.Object("SelectCharacterButtonGUI");
			// Pixel insets count from the lower left: on the 768-high screen the small button's
			// top edge is at 758 and the large one's at 748, both near the top left.
			GUITexture low = Build.GuiTexture("SalonHomeButtonLow", home, new Rect(10, 710, 48, 48));
			GUITexture high = Build.GuiTexture("SalonHomeButtonHigh", home, new Rect(20, 668, 80, 80));
			home.Add<HomeButton>(h => { h.homeButtonLow = low; h.homeButtonHigh = high; h.shop = shop; });
			Build.Object("AndroidBackButton").Add<AndroidBackButton>(b => b.shop = shop);
			Build.Object("RestoreSkinnedMeshes").Add<RestoreSkinnedMeshes>();
			GameObject fps = Build.Object("FPS");
			// The label is a GUIText on the FPS object itself.
			fps.Add<FPSScript>(f => f.fpsLabel = fps.Add<GUIText>());

			// A blow-dry tool fixed on the wall; Tool and InteractiveTool both drive the same
			// object's active and inactive clips.
			GameObject wallDryer = Build.Object("WallDryer", null, 1.9f, 2.2f, -0.3f).Tagged("InteractiveTools").Box(0.3f, 0.3f);
			wallDryer.Clips(Build.Clip("active", 0.5f), Build.Clip("inactive", 0.5f));
			wallDryer.Add<Tool>(t => { t.toolId = ActiveTool.kBlowDry; t.mainModel = wallDryer; });
			wallDryer.Add<InteractiveTool>(t => { t.mainModel = wallDryer; t.activeAnimationName = "active"; t.inactiveAnimationName = "inactive"; });
		}

		static void SalonSounds()
		{
			// Every tool sound loops and loads from Sounds/<name>.
			GameObject sounds = Build.Object("Sounds");
			sounds.Add<ToolSounds>(s =>
			{
				s.razor = sounds.Sound("razor_action", true);
				s.blowDry = sounds.Sound("hairdry_action", true);
				s.shower = sounds.Sound("shower_action", true);
				s.grow = sounds.Sound("grow_action", true);
				s.spray = sounds.Sound("spray_action", true);
				s.curl = sounds.Sound("curl_action", true);
				s.straighten = sounds.Sound("straightener_action", true);
				s.frizz = sounds.Sound("frizz_action", true);
				s.shampoo = sounds.Sound("shampoo_action", true);
				s.showerHitsHead = sounds.Sound("shower_hits_head", true);
			});
		}

		static void SalonParticles()
		{
			foreach (string name in new[] { "SprayColorParticle", "BlowdryParticle", "BlowdryParticle2", "CurlSteamParticle" })
				Build.Object(name).Particles();
			Build.Object("ScissorsTrailRenderer");
			Build.Object("BubbleParticlesHolder");
		}

		/// <summary>A tool on a page: its collider, and a model whose clips show it picked up or put down.</summary>
		static GameObject Tool(string name, GameObject page, float x, ActiveTool id, bool instantOn = false)
		{
			// The tool sits 0.1 above its page with a 0.3 cube collider; its model child holds the
			// clips Tool reaches through mainModel.
			GameObject tool = Build.Object(name, page, x, 0.1f, 0).Box(0.3f, 0.3f, 0.3f);
			GameObject model = Build.Object(name + "Model", tool).Quad();
			model.Clips(Build.Clip("active", 0.3f), Build.Clip("inactive", 0.3f));
			tool.Add<Tool>(t => { t.toolId = id; t.mainModel = model; t.InstantOn = instantOn; });
			return tool;
		}

		static T Page<T>(string name, GameObject table, float x, FreemiumState state) where T : ToolGroup
		{
			GameObject page = Build.Object(name, table, x, 0, 0);
			// Free and premium camera positions are both the page's x, e.g. -3 for the paint page.
			return page.Add<T>(g => { g.defaultState = state; g.cameraPosition = new ToolGroupPosition { freeState = x, premiumState = x }; });
		}

		/// <summary>The table's pages lie left of each other in x: tools, paint, photo, accessories (all free), then premium tools.</summary>
		static void ToolsTable(GameObject cameraHolder)
		{
			GameObject table = Build.Object("ToolsTable", null, 0, 0.85f, 0.6f);
			// The surface sits at x -6 and is 20 wide, spanning -16 to 4, so it lies under every
			// page from x 0 to x -12.
			Build.Object("TableSurface", table, -6, -0.3f, -0.05f).Tagged("ToolsTable").Box(20, 0.7f, 0.05f);

			ToolGroupTools tools = Page<ToolGroupTools>("ToolsPage", table, 0, FreemiumState.Free);
			tools.defaultTool = ActiveTool.kComb;
			// Six slots 0.36 apart from -0.9 to 0.9; the shower handle takes the last.
			Tool("Comb", tools.gameObject, -0.9f, ActiveTool.kComb);
			Tool("Scissors", tools.gameObject, -0.54f, ActiveTool.kCut);
			Tool("Dryer", tools.gameObject, -0.18f, ActiveTool.kBlowDry);
			Tool("Shampoo", tools.gameObject, 0.18f, ActiveTool.kShampoo);
			Tool("Towel", tools.gameObject, 0.54f, ActiveTool.kTowel);
			ShowerHandle(tools.gameObject, 0.9f);

			ToolGroupPaintBuckets paint = Page<ToolGroupPaintBuckets>("PaintPage", table, -3, FreemiumState.Free);
			// Colours go hair, centre 1, centre 2, tip; the green and gold buckets are premium.
			Bucket<PaintBucket>("RedBucket", paint.gameObject, -0.8f, FreemiumState.Free, new Color(0.8f, 0.1f, 0.1f), new Color(0.9f, 0.2f, 0.2f), new Color(1f, 0.4f, 0.3f), new Color(1f, 0.6f, 0.5f));
			Bucket<PaintBucket>("BlueBucket", paint.gameObject, -0.4f, FreemiumState.Free, new Color(0.1f, 0.2f, 0.8f), new Color(0.2f, 0.3f, 0.9f), new Color(0.3f, 0.5f, 1f), new Color(0.5f, 0.7f, 1f));
			Bucket<PaintBucket>("GreenBucket", paint.gameObject, 0f, FreemiumState.Premium, new Color(0.1f, 0.7f, 0.2f), new Color(0.2f, 0.8f, 0.3f), new Color(0.4f, 0.9f, 0.4f), new Color(0.6f, 1f, 0.6f));
			Bucket<PaintBucket>("GoldBucket", paint.gameObject, 0.4f, FreemiumState.Premium, new Color(0.9f, 0.7f, 0.1f), new Color(1f, 0.8f, 0.2f), new Color(1f, 0.9f, 0.4f), new Color(1f, 1f, 0.6f));
			Bucket<RainbowPaintBucket>("RainbowBucket", paint.gameObject, 0.8f, FreemiumState.Free, Color.red, Color.yellow, Color.green, Color.blue);

			ToolGroupTools photo = Page<ToolGroupTools>("PhotoPage", table, -6, FreemiumState.Free);
			photo.defaultTool = ActiveTool.kCamera;
			GameObject cameraTool = Tool("CameraTool", photo.gameObject, 0.9f, ActiveTool.kCamera);
			cameraTool.GetComponent<Tool>().hideToolMarker = true;

			ToolGroup accessories = Page<ToolGroup>("AccessoryPage", table, -9, FreemiumState.Free);
			AccessoryBox(accessories.gameObject);

			ToolGroupTools premium = Page<ToolGroupTools>("PremiumToolsPage", table, -12, FreemiumState.Premium);
			premium.defaultTool = ActiveTool.kCurl;
			Tool("Curler", premium.gameObject, -0.9f, ActiveTool.kCurl);
			Tool("Straightener", premium.gameObject, -0.54f, ActiveTool.kStraighten);
			Tool("Frizzer", premium.gameObject, -0.18f, ActiveTool.kFrizz);
			Tool("Grower", premium.gameObject, 0.18f, ActiveTool.kGrow);
			Tool("Clippers", premium.gameObject, 0.54f, ActiveTool.kShave);
			Tool("Razor", premium.gameObject, 0.9f, ActiveTool.kRazor);

			GameObject markers = Build.Object("Pagination", table, 0, -0.2f, -0.1f);
			// Six markers from x -0.5 to 0.5 in steps of 0.2.
			GameObject[] paginationMarkers = new GameObject[6];
			for (int i = 0; i < paginationMarkers.Length; i++) paginationMarkers[i] = Build.Object("PageMarker" + i, markers, -0.5f + 0.2f * i, 0, 0).Quad();
			GameObject marker = Build.Object("PaginationMarker", markers, 0, 0, -0.01f).Quad();
			GameObject selected = Build.Object("SelectedToolMarker", table, 0, -0.1f, -0.05f).Quad();
			table.Add<ToolsTable>(t =>
			{
				t.paginationMarkers = paginationMarkers;
				t.paginationMarker = marker;
				t.selectedToolMarker = selected;
				// Counting pages from the tools page as 0 in the order x 0, -3, -6, -9, -12, index
				// 2 is PhotoPage.
				t.cameraPage = 2;
				t.cameraHolder = cameraHolder;
				t.paintBucketsHolder = paint.gameObject;
				// An empty array rather than null.
				t.tablePlanes = new GameObject[0];
			});
		}

		static void Bucket<T>(string name, GameObject page, float x, FreemiumState state, Color hair, Color center1, Color center2, Color tip) where T : PaintBucket
		{
			GameObject bucket = Build.Object(name, page, x, 0.1f, 0).Box(0.3f, 0.3f, 0.3f).Quad();
			bucket.Add<T>(b => { b.defaultState = state; b.hairColor = hair; b.centerColor1 = center1; b.centerColor2 = center2; b.tipColor = tip; });
		}

		/// <summary>The shower head stands on the table, hanging from a spring whose anchor holds it there at rest.</summary>
		static void ShowerHandle(GameObject page, float x)
		{
			// Its resting world height is 0.95: the table's 0.85 plus the shower's 0.1 on the
			// tools page.
			GameObject shower = Build.Object("ShowerHandle", page, x, 0.1f, 0).Box(0.3f, 0.3f, 0.3f);
			shower.Clips(Build.Clip("active", 0.3f), Build.Clip("inactive", 0.3f));
			shower.Add<Tool>(t => { t.toolId = ActiveTool.kShower; t.mainModel = shower; });
			// The hose is a root object, not a child of the shower.
			GameObject hose = Build.Object("Hose");
			hose.Add<LineRenderer>();
			GameObject handle = Build.Object("Handle", shower).Quad();
			ParticleSystem[] water = new ParticleSystem[5];
			// Five looping emitters, 30 per second each, all at the same point under the shower.
			for (int i = 0; i < water.Length; i++) water[i] = Build.Object("Water" + (i + 1), shower, 0, -0.1f, 0).Particles(30);
			shower.Add<ShowerHandle>(s =>
			{
				s.particleSystem1 = water[0];
				s.particleSystem2 = water[1];
				s.particleSystem3 = water[2];
				s.particleSystem4 = water[3];
				s.particleSystem5 = water[4];
				s.lineRendererHolder = hose;
				s.showerHandle = handle;
				// The anchor sits above the 0.95 rest height by the spring's R plus the static
				// stretch mass·g/k, with g as 9.82, so the spring holds the handle there at rest;
				// e.g. mass 1 and k 10 add 0.982. R, mass and k are the component's own values,
				// read after AddComponent.
				s.springFixedPosition = new Vector3(0, 0.95f + s.R + 9.82f * s.mass / s.k, 0);
			});
		}

		static void AccessoryBox(GameObject page)
		{
			GameObject box = Build.Object("AccessoryBox", page);
			// Each group pairs accessory names with a spawn point under the box, 0.2 up at the
			// given x.
			AccessoryGroup Group(string spawn, float x, params string[] names)
			{
				return new AccessoryGroup { accessories = names, spawnGameObject = Build.Object(spawn, box, x, 0.2f, 0) };
			}
			box.Add<Accessories>(a =>
			{
				// Free and premium groups reuse spawn x positions -0.6 and -0.2; the premium set
				// adds a third at 0.2.
				a.freeAccessoryGroups = new List<AccessoryGroup> { Group("FreeSpawn1", -0.6f, "Bow", "Star"), Group("FreeSpawn2", -0.2f, "Hat") };
				a.premiumAccessoryGroups = new List<AccessoryGroup> { Group("PremiumSpawn1", -0.6f, "Bow", "Flower"), Group("PremiumSpawn2", -0.2f, "Crown", "Hat"), Group("PremiumSpawn3", 0.2f, "Glasses") };
			});
			foreach (string name in new[] { "Star", "Flower" })
			{
				// Table accessories are on layer 9, unlike the prefabs' layer 11, and only their
				// name is set.
				GameObject item = Build.Object("Table" + name, page, name == "Star" ? 0.6f : 0.9f, 0.1f, 0).Tagged("Accessory", 9).Box(0.2f, 0.2f, 0.2f).Quad();
				item.Add<AccessoryHolder>(h => h.accessoryName = name);
			}
			// The page now carries this component alongside the ToolGroup that Page added.
			page.Add<ToolGroupAccessories>();
		}

		static void PhotoBooth(GameObject cameraHolder)
		{
			// At world x -6, y 0.95, z 0.6 the booth lines up with PhotoPage on the table.
			GameObject page = Build.Object("PhotoBooth", null, -6, 0.95f, 0.6f);
			Build.Object("PhotoBoothWallpaper", null, -6, 1.6f, -1).Quad();
			GameObject animated = Build.Object("AnimatedWallpaper", null, -6, 2.4f, -0.9f);
			animated.Clips(Build.Clip("wallpaper_up", 0.5f), Build.Clip("wallpaper_down", 0.5f));
			GameObject wallpaper = Build.Object("Wallpaper", page, -0.9f, 0, 0).Box(0.3f, 0.3f, 0.3f);
			wallpaper.Add<WallpaperManager>(m => m.animatedWallpaper = animated);
			wallpaper.Add<WallpaperButton>(b => b.animatedWallpaper = animated);
			Build.Object("Webcam", page, -0.54f, 0, 0).Box(0.3f, 0.3f, 0.3f).Add<WebcamButton>(b => b.wallpaperManagerHolder = wallpaper);
			Build.Object("PhotoRoll", page, -0.18f, 0, 0).Box(0.3f, 0.3f, 0.3f).Add<PhotoRollButton>(b => { b.wallpaperManagerHolder = wallpaper; b.dontHideButton = true; });
			Build.Object("Camera", page, 0.3f, 0, 0).Box(0.4f, 0.3f, 0.3f).Add<CameraButton>();

			// At world z 0.8 the photo hangs between the main camera and the character.
			GameObject photo = Build.Object("photobooth_photo", cameraHolder, 0, 0.5f, -1.5f).Quad();
			photo.Clips(Build.Clip("photo_slide", 2f), Build.Clip("photo_idle", 1f, WrapMode.Loop));
			GameObject holder = Build.Object("SelectCharacterButtonHolder");
			Build.Object("SelectCharacterButton", holder).Quad();
			holder.Add<ShowHideRenderer>();
			GameObject cameraPhoto = Build.Object("CameraPhoto", cameraHolder);
			cameraPhoto.transform.localRotation = Quaternion.Euler(0, 180, 0);
			// A disabled camera with the main camera's facing, rendering into a 512×384 texture
			// with a 16-bit depth buffer.
			cameraPhoto.Add<Camera>(c => { c.enabled = false; c.targetTexture = new RenderTexture(512, 384, 16); });
		}

		static void Surroundings()
		{
			GameObject clock = Build.Object("Clock", null, -1.6f, 2.4f, -0.8f);
			GameObject walls = Build.Object("OutdoorWalls", null, 0, 2, -3).Quad();
			GameObject outside = Build.Object("OutsideObjects", null, 0, 2, -2.9f).Quad();
			GameObject sign = Build.Object("OutsideSign", null, 0, 2.6f, -2.8f).Quad();
			clock.Add<Clock>(c =>
			{
				c.hoursArm = Build.Object("HoursArm", clock).Quad();
				c.minutesArm = Build.Object("MinutesArm", clock).Quad();
				c.outdoorWalls = walls;
				c.outsideObjects = outside;
				c.outsideSign = sign;
				// Eight colours follow sin(π·i/8): i = 0 gives (0.2, 0.2, 0.4), i = 4 white, i = 7
				// about (0.51, 0.51, 0.63). Writes by index, so colors must already hold eight
				// entries.
				for (int i = 0; i < 8; i++)
				{
					float day = Mathf.Sin(Mathf.PI * i / 8f);
					c.colors[i] = new Color(0.2f + 0.8f * day, 0.2f + 0.8f * day, 0.4f + 0.6f * day, 1f);
				}
			});
			Build.Object("OutdoorObjects", null, 0, 1.8f, -2.5f).Add<OutdoorObjects>(o =>
			{
				o.maxNumberOfObjects = 2;
				// These names match the OutdoorObjects/ prefabs registered by Prefabs.
				o.cars.AddRange(new[] { "Car", "Bus" });
				o.pedestrians.AddRange(new[] { "Walker", "Dog" });
				// The two spawn points are 20 apart in x, at the holder's own y and z.
				o.spawnPosition1 = new Vector3(4, 1.8f, -2.5f);
				o.spawnPosition2 = new Vector3(-16, 1.8f, -2.5f);
			});
			GameObject radio = Build.Object("Radio", null, -1.6f, 2.2f, -0.5f).Box(0.3f, 0.2f, 0.2f);
			// The radio loops radio_song from the Sounds folder.
			radio.Sound("radio_song", true);
			radio.Add<Radio>();
		}
	}
}
