/*
 * Checks rules single components keep on their own: shared-state change events, the ribbon mesh a
 * strand line builds, durations on timed analytics events, and the parental lock with no gate or a
 * hidden gate. Each test starts from Run.Fresh, so no handlers, tier or saved data carry over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using MelreDor;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, in the parts this project filled in.</summary>
public class RuleTests
{
	[Fact]
	public void SharedStateRaisesTierChangesOnceAndToolChangesWithTheOldTool()
	{
		Run.Fresh("LoaderScene");
		SharedGameState state = SharedGameState.Instance;
		List<FreemiumState> tiers = new List<FreemiumState>();
		List<ActiveTool> old = new List<ActiveTool>();
		state.FreemiumStateChange += tiers.Add;
		state.ChangedActiveTool += old.Add;
		// Free raises nothing, so it must already be the tier after a fresh start; the second
		// Premium is a repeat and raises nothing either.
		state.FreemiumState = FreemiumState.Free;
		state.FreemiumState = FreemiumState.Premium;
		state.FreemiumState = FreemiumState.Premium;
		state.activeTool = ActiveTool.kComb;
		state.activeTool = ActiveTool.kCut;
		Assert.Equal(new[] { FreemiumState.Premium }, tiers);
		// The tool event hands over the tool being replaced: NONE when kComb is set on a fresh
		// state, then kComb when kCut replaces it.
		Assert.Equal(new[] { ActiveTool.NONE, ActiveTool.kComb }, old);
	}

	[Fact]
	public void AStrandIsARibbonOfTwoVerticesAPointColouredRootToTipAndFramedByItsUvs()
	{
		Run.Fresh("LoaderScene");
		CustomLineRenderer line = new GameObject("Strand").AddComponent<CustomLineRenderer>();
		line.SetVertexCount(4);
		line.width = 0.2f;
		for (int i = 0; i < 4; i++) line.SetPosition(i, new Vector3(0, i, 0));
		line.SetColor(new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255), new Color32(9, 9, 9, 255));
		line.UpdateMesh();
		Mesh mesh = line.GetComponent<MeshFilter>().sharedMesh;
		// Width 0.2 puts each point's two vertices 0.1 either side of the line on x, two vertices
		// per point, eight for these four points.
		Assert.Equal(new[] { new Vector3(0.1f, 0, 0), new Vector3(-0.1f, 0, 0) }, mesh.vertices.Take(2));
		// Two triangles per segment, the second reusing vertices 1 and 2 of the first.
		Assert.Equal(new[] { 0, 1, 2, 1, 2, 3 }, mesh.triangles.Take(6));
		// A point's colour goes to both its vertices: point 1 reaches vertex 3 and point 3 the
		// last vertex, 7.
		Assert.Equal(new Color32(255, 0, 0, 255), mesh.colors32[0]);
		Assert.Equal(new Color32(0, 255, 0, 255), mesh.colors32[3]);
		Assert.Equal(new Color32(9, 9, 9, 255), mesh.colors32[7]);

		// The curl and shaved frames move the first vertex's v, shaved frame 0 sitting above curl
		// frame 63, while u stays 0 unflipped.
		line.setCurlFrame(63);
		float curl = mesh.uv[0].y;
		line.SetShavedFrame(0);
		Assert.True(mesh.uv[0].y > curl);
		Assert.Equal(0f, mesh.uv[0].x);
		// Flipping mirrors u from 0 to 1 and leaves v as the curl frame set it.
		line.flipped = true;
		line.setCurlFrame(63);
		Assert.Equal(1f, mesh.uv[0].x);
		Assert.Equal(curl, mesh.uv[0].y);
	}

	[Fact]
	public void TimedEventsCarryTheirDuration()
	{
		Player player = Run.Fresh("LoaderScene");
		Analytics analytics = Controller.Instance.Analytics;
		analytics.TimeEvent("Play");
		player.Wait(2);
		analytics.TrackEvent("Play");
		analytics.TrackEvent("Play");
		string[] lines = File.ReadAllLines(AnalyticsService.Tracker.FilePath).Where(l => l.Contains("\"Play\"")).ToArray();
		// The first track after TimeEvent carries the two elapsed seconds as $duration, checked to
		// two places; the second track of the same name carries none.
		Assert.Equal(2f, (float)Newtonsoft.Json.Linq.JObject.Parse(lines[0])["properties"]["$duration"], 2);
		Assert.DoesNotContain("$duration", lines[1]);
	}

	[Fact]
	public void WithoutAGateTheLockFailsAndAHiddenGateIgnoresKeys()
	{
		Player player = Run.Fresh("LoaderScene");
		bool? passed = null;
		ParentalLock.Show(ok => passed = ok);
		// With no gate in the loader scene the callback runs at once with false.
		Assert.False(passed);

		player.Start("StartScreen");
		ParentalLockUnity gate = ParentalLockUnity.Instance;
		List<ParentalLockUnity.State> seen = new List<ParentalLockUnity.State>();
		gate.StateChangeListener = new Listener(seen);
		gate.DigitButtons[0].onClick.Invoke();
		// A digit pressed while the gate is hidden reports no state change.
		Assert.Empty(seen);
	}

	/// <summary>
	/// Records only the state each change moves to.
	/// </summary>
	class Listener : ParentalLockUnity.IStateChangeListener
	{
		readonly List<ParentalLockUnity.State> seen;
		public Listener(List<ParentalLockUnity.State> seen) { this.seen = seen; }
		public void ParentalLockAfterStateChange(ParentalLockUnity.State from, ParentalLockUnity.State to) { seen.Add(to); }
	}
}
