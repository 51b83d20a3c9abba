/*
 * Tests the salon tools on the front strand: spray on hair and foam, shower, scissors with an
 * accessory, wall dryer, shampoo and towel. Rub presses at a point, sweeps right and left by width
 * for each stroke and lifts. Shampoo picks the shampoo, rubs a chosen point of the front strand
 * and returns that strand, so later steps act on the same strand.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class ToolTests
{
	/// <summary>Rubs the finger back and forth around a screen point.</summary>
	static void Rub(Player player, Vector2 at, float width = 30, int strokes = 3)
	{
		player.Down(0, at);
		for (int i = 0; i < strokes; i++)
		{
			// With the defaults the first sweep goes 30 pixels right, then 60 to the left side, in
			// eight steps each way.
			player.Move(0, at + new Vector2(width, 0), 8);
			player.Move(0, at - new Vector2(width, 0), 8);
		}
		player.Up(0);
	}

	static Hair Shampoo(Player player, int point)
	{
		Salon.Pick(player, "Shampoo");
		Hair hair = Salon.FrontStrand();
		Rub(player, Salon.OnScreen(hair, point));
		return hair;
	}

	[Fact]
	public void TheSprayColoursTheStrandsAndTheBubblesUnderIt()
	{
		Player player = Salon.Start();
		Hair hair = Shampoo(player, 1);
		// The strand whose tip is farthest on screen from the first strand's tip, foamed too, to
		// show the spray does not reach its bubbles.
		Hair far = Salon.Holder.hairs.OrderBy(h => Vector2.Distance(Salon.OnScreen(h, 3), Salon.OnScreen(hair, 3))).Last();
		Rub(player, Salon.OnScreen(far, 1));
		Salon.NextPage(player);
		Salon.Pick(player, "BlueBucket");
		// Before spraying, the default tip (150, 90, 40) has red above blue.
		Assert.True(hair.tipColor.r > hair.tipColor.b);

		Rub(player, Salon.OnScreen(hair, 3));
		Assert.True(hair.tipColor.b > hair.tipColor.r);
		// Point 9, the last of ten, carries the tip colour.
		Assert.Equal((Color32)hair.tipColor, hair.customLineRenderer.m_Points[9].color);
		Assert.Equal(SharedGameState.Instance.activeCanColor, Run.Find<ParticleSystem>("SprayColorParticle").startColor);
		Rub(player, Salon.OnScreen(hair, 1));
		Assert.All(new[] { hair, far }, h => Assert.NotEmpty(h.shampooParticles));
		// Bubbles on the sprayed strand turn blue, and those on the far strand stay white.
		Assert.All(hair.shampooParticles.Cast<ShampooParticle>(), s => Assert.True(Tint(s).b > Tint(s).r));
		Assert.All(far.shampooParticles.Cast<ShampooParticle>(), s => Assert.Equal(Color.white, Tint(s)));
	}

	static Color Tint(ShampooParticle bubble) { return bubble.shampooParticleSystem.GetComponent<MeshFilter>().sharedMesh.colors[0]; }

	[Fact]
	public void TheShowerWetsAndRinsesThenTheHandleSwingsBack()
	{
		Player player = Salon.Start();
		Hair hair = Shampoo(player, 2);
		Assert.NotEmpty(hair.shampooParticles);

		Salon.Pick(player, "ShowerHandle");
		Assert.Equal(ActiveTool.kShower, SharedGameState.Instance.activeTool);
		// Point 5's colour before the shower, so the darker red after wetting can be checked.
		Color32 dry = hair.customLineRenderer.m_Points[5].color;
		// 40 pixels above point 1 on screen, where the shower is held.
		Vector2 above = Salon.OnScreen(hair, 1) + new Vector2(0, 40);
		player.Down(0, above);
		player.Move(0, above + new Vector2(20, 0), 30);
		ShowerHandle shower = Run.Find<ShowerHandle>("ShowerHandle");
		Assert.True(shower.particleSystem1.isPlaying);
		Assert.True(Run.Find<ToolSounds>("Sounds").shower.isPlaying);
		Assert.True(hair.wetFactor > 0.3f);
		Assert.True(hair.customLineRenderer.m_Points[5].color.r < dry.r);
		Assert.Empty(hair.shampooParticles);
		Vector3 held = shower.transform.position;
		// While held, the handle stays within 0.05 world units of the finger.
		Assert.True(Vector2.Distance(held, FingerUtils.GetWorldPos(above + new Vector2(20, 0))) < 0.05f);

		player.Up(0);
		// Release stops emission at once, and a second later the handle has swung away.
		Assert.Equal(0f, shower.particleSystem1.emissionRate);
		player.Wait(1);
		Assert.NotEqual(held, shower.transform.position);
	}

	[Fact]
	public void TheScissorsShortenTheStrandsTheyCross()
	{
		Player player = Salon.Start();
		Salon.Pick(player, "Scissors");
		Hair hair = Salon.FrontStrand();
		Vector2 middle = Salon.OnScreen(hair, 2);
		GameObject bow = (GameObject)Object.Instantiate(Resources.Load("Accessories/Bow"));
		// Placed at point 9 and installed in the strand, so a cut above it must drop the bow with
		// the cut-off piece.
		bow.transform.position = hair.transform.TransformPoint(hair.customLineRenderer.m_Points[9].position);
		Accessory accessory = bow.AddComponent<Accessory>();
		accessory.parentGroup = Run.Find<Accessories>("AccessoryBox");
		accessory.InstallInHair(hair);

		// A 240-pixel drag across the strand's middle, 120 each side.
		player.Drag(middle - new Vector2(120, 0), middle + new Vector2(120, 0), 20);
		Assert.True(hair.length < 0.8f);
		Assert.Empty(hair.accessories);
		// Cut-off pieces exist right after the cut and are gone 1.6 seconds later, along with the
		// bow, which Unity's bool conversion reports destroyed.
		Assert.NotEmpty(Object.FindObjectsOfType<HairCutoff>());
		player.Wait(1.6f);
		Assert.Empty(Object.FindObjectsOfType<HairCutoff>());
		Assert.False(bow);
	}

	[Fact]
	public void TheDryerPushesTheStrandsAndDriesThem()
	{
		Player player = Salon.Start();
		Hair hair = Salon.FrontStrand();
		hair.wetFactor = 0.4f;
		// Pressing the wall dryer selects blow-dry and plays its active animation.
		player.Down(0, player.PointOf("WallDryer"));
		Assert.Equal(ActiveTool.kBlowDry, SharedGameState.Instance.activeTool);
		Assert.True(Run.Find<Animation>("WallDryer").IsPlaying("active"));
		player.Up(0);
		Vector2 tip = hair.p[3];

		// Holding 20 pixels right of point 2 for half a second blows on the strand.
		player.Down(0, Salon.OnScreen(hair, 2) + new Vector2(20, 0));
		player.Wait(0.5f);
		Assert.True(hair.wetFactor < 0.4f);
		Assert.NotEqual(tip, hair.p[3]);
		Assert.True(Run.Find<ParticleSystem>("BlowdryParticle").isPlaying);
		player.Up(0);
		Assert.False(Run.Find<ParticleSystem>("BlowdryParticle").isPlaying);
	}

	[Fact]
	public void ShampooFoamsEachPointOnceAndBouncesWhenRubbedAgain()
	{
		Player player = Salon.Start();
		Salon.Pick(player, "Shampoo");
		Hair hair = Salon.FrontStrand();
		// A wide, long rub: 60 pixels each side of point 2, four strokes.
		Rub(player, Salon.OnScreen(hair, 2), 60, 4);
		Assert.NotEmpty(hair.shampooParticles);
		// As many foam particles as distinct point indexes: each point foams at most once.
		Assert.Equal(hair.shampooParticles.Count, hair.shampooParticles.Cast<ShampooParticle>().Select(s => s.pointIndex).Distinct().Count());
		player.Wait(0.5f);
		// Foam at point 5 must exist after the long rub; one short 5-pixel stroke over the same
		// spot then bounces it.
		ShampooParticle foam = hair.shampooParticles.Cast<ShampooParticle>().First(s => s.pointIndex == 5);

		Rub(player, Salon.OnScreen(hair, 2), 5, 1);
		Assert.True(foam.shampooParticleSystem.GetComponent<Animation>().IsPlaying("shampoo_bounce"));
	}

	[Fact]
	public void TheTowelWipesTheShampooDriesAndMovesTheStrands()
	{
		Player player = Salon.Start();
		Hair hair = Shampoo(player, 2);
		player.Wait(0.1f);
		// The first foam is kept so the test can later check that it is destroyed, not just
		// dropped from the list.
		ShampooParticle foam = (ShampooParticle)hair.shampooParticles[0];
		hair.wetFactor = 0.4f;
		Vector2 tip = hair.p[3];

		Salon.Pick(player, "Towel");
		Rub(player, Salon.OnScreen(hair, 2));
		Assert.Empty(hair.shampooParticles);
		Assert.True(hair.wetFactor < 0.4f);
		Assert.NotEqual(tip, hair.p[3]);
		player.Wait(1);
		// The wiped foam is destroyed within a second.
		Assert.False(foam);
	}
}
