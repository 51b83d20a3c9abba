/*
 * Walks the path into the salon and its basic tools. It covers choosing a photo on the start
 * screen, the setup that merges strands into one skinned mesh with the default haircut, and paging
 * the tools table and picking tools. It also covers bucket colours and combing a strand.
 */
using Host;
using UnityEngine;
using Xunit;

public class SalonTests
{
	[Fact]
	public void ChoosingAPhotoTakesThatCharacterToTheSalon()
	{
		Player player = Run.Fresh("StartScreen");
		player.Wait(2);
		player.Tap(player.PointOf("PlayButton"));
		player.Wait(2);
		player.Tap(player.PointOf("PhotoFrame2"));
		// At 1.9 seconds the start screen still shows; by 2.1 the choice of Mac and its default
		// haircut is stored, and the salon loads a second later.
		player.Wait(1.9f);
		Assert.Equal("StartScreen", Engine.ActiveScene);
		player.Wait(0.2f);
		Assert.Equal("Mac", SharedGameState.Instance.currentCharacterName);
		Assert.Equal("Mac_Default", SharedGameState.Instance.currentHaircut);
		player.Wait(1);
		Assert.Equal("Salon", Engine.ActiveScene);
		Assert.StartsWith("Mac", Salon.Holder.character.name);
	}

	[Fact]
	public void SetupMergesTheStrandsAndAppliesTheHaircut()
	{
		Salon.Start();
		CharacterHolder holder = Salon.Holder;
		Assert.Equal(12, holder.hairCount);
		SkinnedMeshRenderer merged = holder.GetComponent<SkinnedMeshRenderer>();
		// Twelve strands, ten points each, two vertices per point: 240 vertices in the merged
		// mesh.
		Assert.Equal(12 * 10 * 2, merged.sharedMesh.vertexCount);
		// After merging, no strand keeps a MeshFilter of its own.
		Assert.All(holder.hairs, h => Assert.Null(h.GetComponent<MeshFilter>()));
		// The default haircut gives every strand length 0.9 and the same tip colour.
		Assert.All(holder.hairs, h => Assert.Equal(0.9f, h.length, 2));
		Assert.All(holder.hairs, h => Assert.Equal(new Color32(150, 90, 40, 255), h.tipColor));
		Assert.Equal(holder.hairs[1].customLineRenderer.vertices[20], merged.sharedMesh.vertices[20]);
		Assert.False(GameObject.Find("HeadHairGroup"));
		Assert.NotNull(GameObject.Find("TouchHandler").GetComponent<TouchHandler>());
	}

	[Fact]
	public void TheTablePagesOnAndATapPicksTheTool()
	{
		Player player = Salon.Start();
		// The comb is the active tool on entry.
		Assert.Equal(ActiveTool.kComb, SharedGameState.Instance.activeTool);

		Salon.Pick(player, "Scissors");
		Assert.Equal(ActiveTool.kCut, SharedGameState.Instance.activeTool);
		Assert.True(Run.Find<Animation>("ScissorsModel").IsPlaying("active"));
		// The selection marker moves to the picked tool's x.
		Assert.Equal(GameObject.Find("Scissors").transform.position.x, GameObject.Find("SelectedToolMarker").transform.position.x, 3);

		Salon.NextPage(player);
		Transform rig = GameObject.Find("CameraHolder").transform;
		// One page on puts the camera rig at x = -3 and selects the colour tool.
		Assert.Equal(-3f, rig.position.x, 1);
		Assert.Equal(ActiveTool.kColor, SharedGameState.Instance.activeTool);
		player.Wait(2);
		// The pagination marker reaches the second page's dot only after two more seconds.
		Assert.Equal(GameObject.Find("PageMarker2").transform.position.x, GameObject.Find("PaginationMarker").transform.position.x, 2);
	}

	[Fact]
	public void ABucketsColoursBecomeTheSprayColours()
	{
		Player player = Salon.Start();
		Salon.NextPage(player);

		Salon.Pick(player, "BlueBucket");
		Assert.Equal(Run.Find<PaintBucket>("BlueBucket").hairColor, SharedGameState.Instance.activeColor);

		Salon.Pick(player, "GreenBucket");
		// A second bucket picked 0.2 seconds after the first leaves the first bucket's colour
		// active.
		Assert.Equal(Run.Find<PaintBucket>("BlueBucket").hairColor, SharedGameState.Instance.activeColor);

		Salon.Pick(player, "RainbowBucket");
		// The rainbow bucket sets yellow as the spray colour and red as the tip colour.
		Assert.Equal(Color.yellow, SharedGameState.Instance.activeColor);
		Assert.Equal(Color.red, SharedGameState.Instance.activeTipColor);
	}

	[Fact]
	public void TheCombMovesTheStrandThenItSettles()
	{
		Player player = Salon.Start();
		Hair hair = Salon.FrontStrand();
		Vector2 tip = hair.p[3];
		Vector2 from = Salon.OnScreen(hair, 3);

		player.Down(0, from);
		player.Move(0, from + new Vector2(80, 0), 10);
		// While the finger moves, the tip moves more than 0.01.
		Assert.True(Vector2.Distance(tip, hair.p[3]) > 0.01f);
		Vector2 combed = hair.p[3];
		player.Up(0);
		player.Wait(1);
		// The strand keeps moving after release, so it settles away from the combed position, and
		// by then the holder counts no hair updates.
		Assert.NotEqual(combed, hair.p[3]);
		Assert.Equal(0, Salon.Holder.hairUpdates);
	}
}
