/*
 * Exercises the character pickers and the test loaders. The swipe carousel spins the tapped
 * character and loads CharacterInstanceTest. The newer picker shows its left arrow after a swipe
 * and loads the salon. The loaders alternate models. X reads an object's world x, where the
 * centred character sits at 0.
 */
using Host;
using UnityEngine;
using Xunit;

public class SelectionTests
{
	static float X(string name) { return GameObject.Find(name).transform.position.x; }

	[Fact]
	public void CharacterSelectionPagesAndATapSpinsThenLoadsTheInstanceScene()
	{
		Player player = Run.Fresh("CharacterSelection");
		player.Wait(0.5f);
		Assert.Equal(0f, X("Character1"), 1);
		// A 200-pixel drag to the right brings Character2 to x = 0.
		player.Drag(new Vector2(500, 400), new Vector2(700, 400), 10);
		player.Wait(2);
		Assert.Equal(0f, X("Character2"), 1);

		Vector2 at = player.PointOf("Character2");
		// A three-pixel drag counts as a tap: Mac is stored at once, the character spins within
		// 0.3 seconds, and the scene changes a second later.
		player.Drag(at, at + new Vector2(3, 0), 2);
		Assert.Equal("Mac", SharedGameState.Instance.currentCharacterName);
		Assert.Equal("Mac_Default", SharedGameState.Instance.currentHaircut);
		player.Wait(0.3f);
		Assert.NotEqual(0f, GameObject.Find("Character2").transform.rotation.eulerAngles.z, 1);
		player.Wait(1);
		Assert.Equal("CharacterInstanceTest", Engine.ActiveScene);
	}

	[Fact]
	public void NewCharacterSelectionChoosesTheTappedCharacterZoomsOutAndLoadsTheSalon()
	{
		Player player = Run.Fresh("NewCharacterSelection");
		player.Wait(0.5f);
		// On entry no particle system emits and the left arrow is hidden.
		Assert.All(Object.FindObjectsOfType<ParticleSystem>(), p => Assert.False(p.emission.enabled));
		Assert.False(Run.Find<UnityEngine.UI.Image>("LeftArrow").enabled);

		player.Drag(new Vector2(500, 400), new Vector2(700, 400), 10);
		player.Wait(2);
		Assert.True(Run.Find<UnityEngine.UI.Image>("LeftArrow").enabled);
		player.Tap(player.PointOf("Character2"));
		Assert.Equal("Mac", SharedGameState.Instance.currentCharacterName);
		Assert.Equal("Mac_Default", SharedGameState.Instance.currentHaircut);
		player.Wait(0.1f);
		Assert.False(GameObject.Find("NewCharacterSelection"));
		player.Wait(1);
		Assert.Equal("Salon", Engine.ActiveScene);
		Assert.StartsWith("Mac", Salon.Holder.character.name);
	}

	[Fact]
	public void TestLoadAlternatesTheModelsOrReturnsToTheStartScreen()
	{
		Player player = Run.Fresh("TestLoadStartMenu");
		player.Wait(5.5f);
		Assert.Equal("Salon", Engine.ActiveScene);
		// Player.Start keeps the shared state that Run.Fresh would clear, so each
		// TestLoadStartMenu run switches the model: Mac first, Havanna next.
		Assert.Equal("Mac", SharedGameState.Instance.currentModel);

		player.Start("TestLoadStartMenu");
		player.Wait(5.5f);
		Assert.Equal("Havanna", SharedGameState.Instance.currentModel);

		player.Start("TestLoad");
		player.Wait(5.5f);
		// TestLoad returns to the start screen within 5.5 seconds.
		Assert.Equal("StartScreen", Engine.ActiveScene);
	}
}
