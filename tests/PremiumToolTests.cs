/*
 * Each test buys premium and turns four pages to reach the tools with curl active, then presses
 * chosen strand points found through Salon.OnScreen. Hold is the basic gesture. The assertions
 * read the strand's curl, frizz, length and shaved state.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>The tools of the premium page, reached after a purchase.</summary>
public class PremiumToolTests
{
	static Player PremiumTools()
	{
		Player player = Salon.Start();
		Salon.BuyPremium(player);
		for (int i = 0; i < 4; i++) Salon.NextPage(player);
		Assert.Equal(ActiveTool.kCurl, SharedGameState.Instance.activeTool);
		return player;
	}

	static void Hold(Player player, Vector2 at, float seconds)
	{
		player.Down(0, at);
		// Seconds become a frame count, seconds times Player.FramesPerSecond rounded; the 4 px
		// drift stays close to the pressed point while those frames pass.
		player.Move(0, at + new Vector2(4, 0), Mathf.RoundToInt(seconds * Player.FramesPerSecond));
		player.Up(0);
	}

	[Fact]
	public void CurlRaisesCurlThenStraightenLowersItAndFrizzRaisesFrizz()
	{
		Player player = PremiumTools();
		Hair hair = Salon.FrontStrand();
		float curl = hair.curlFactor;

		player.Down(0, Salon.OnScreen(hair, 1));
		player.Move(0, Salon.OnScreen(hair, 1) + new Vector2(4, 0), 30);
		// Thirty frames of curling must add over 0.2; on release the steam stops at once, the
		// sound is checked only 0.3 s later.
		Assert.True(hair.curlFactor > curl + 0.2f);
		Assert.True(Run.Find<ParticleSystem>("CurlSteamParticle").isPlaying);
		Assert.True(Run.Find<ToolSounds>("Sounds").curl.isPlaying);
		player.Up(0);
		Assert.False(Run.Find<ParticleSystem>("CurlSteamParticle").isPlaying);
		player.Wait(0.3f);
		Assert.False(Run.Find<ToolSounds>("Sounds").curl.isPlaying);

		curl = hair.curlFactor;
		Salon.Pick(player, "Straightener");
		Hold(player, Salon.OnScreen(hair, 1), 0.5f);
		Assert.True(hair.curlFactor < curl);

		// Curl is set to 0.5, the finger jumps 0.6 units along the strand's local x from point 1,
		// then drifts to 0.3 over 20 frames; curl read after the jump must stay unchanged.
		hair.curlFactor = 0.5f;
		Vector3 p = hair.p[1];
		player.Down(0, Salon.OnScreen(hair, 1));
		player.Move(0, Salon.OnScreen(hair, 1) + new Vector2(1, 0), 2);
		player.Move(0, Camera.main.WorldToScreenPoint(hair.transform.TransformPoint(p + new Vector3(0.6f, 0, 0))), 1);
		curl = hair.curlFactor;
		player.Move(0, Camera.main.WorldToScreenPoint(hair.transform.TransformPoint(p + new Vector3(0.3f, 0, 0))), 20);
		player.Up(0);
		Assert.Equal(curl, hair.curlFactor);

		Salon.Pick(player, "Frizzer");
		Hold(player, Salon.OnScreen(hair, 1), 0.5f);
		Assert.True(hair.frizzFactor > 0.1f);
	}

	static Hair ShaveAtTheRoot(Player player)
	{
		Hair hair = Salon.FrontStrand();
		Salon.Pick(player, "Clippers");
		Hold(player, Salon.OnScreen(hair, 0), 0.2f);
		Assert.True(hair.isShaved);
		return hair;
	}

	[Fact]
	public void ClippersShaveAtTheRootAndCutElsewhere()
	{
		Player player = PremiumTools();
		Hair hair = ShaveAtTheRoot(player);
		Hair other = Salon.Holder.hairs[0];
		Assert.Equal(0.08f, hair.length, 3);

		Vector2 middle = Salon.OnScreen(other, 2);
		// A tiny vertical drag, then a diagonal swipe through point 2 of another strand, cuts it
		// below 0.9 without shaving it.
		player.Drag(middle - new Vector2(0, 1), middle + new Vector2(0, 1), 4);
		player.Drag(middle + new Vector2(-15, -15), middle + new Vector2(15, 15), 4);
		Assert.False(other.isShaved);
		Assert.True(other.length < 0.9f);
	}

	[Fact]
	public void GrowLengthensUpToTheMaximumAndRegrowsShavedStrands()
	{
		Player player = PremiumTools();
		Hair hair = ShaveAtTheRoot(player);
		Hair other = Salon.Holder.hairs[0];

		Salon.Pick(player, "Grower");
		Hold(player, Salon.OnScreen(hair, 0), 0.5f);
		Assert.False(hair.isShaved);
		Hold(player, Salon.OnScreen(other, 3), 1.5f);
		// A 1.5 s hold must reach the maximum length, allowing up to 0.02 over.
		Assert.InRange(other.length, other.maxLength, other.maxLength + 0.02f);
	}

	[Fact]
	public void TheRazorTrimsStepByStepThenShavesAndHides()
	{
		Player player = PremiumTools();
		Hair hair = Salon.FrontStrand();
		Salon.Pick(player, "Razor");
		float length = hair.length;
		Hold(player, Salon.OnScreen(hair, 0), 0.1f);
		// One 0.1 s razor hold at the root trims 0.049; further holds, capped at 20, go on until
		// the strand is shaved, hidden and its vertices at indexOffset + 4 and + 5 coincide.
		Assert.Equal(length - 0.049f, hair.length, 3);
		for (int i = 0; i < 20 && !hair.isShaved; i++) Hold(player, Salon.OnScreen(hair, 0), 0.1f);
		Assert.True(hair.isShaved);
		Assert.True(hair.customLineRenderer.isInvisible);
		Assert.Equal(hair.customLineRenderer.vertices[hair.customLineRenderer.indexOffset + 4], hair.customLineRenderer.vertices[hair.customLineRenderer.indexOffset + 5]);
	}
}
