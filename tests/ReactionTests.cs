/*
 * Drives one salon session through the character's reactions. The entry animation gives way to an
 * idle and a blink comes within eight seconds. A held finger pulls the face and head toward its
 * side, and the face returns on release. Spraying with the red bucket starts the face-spray
 * animation, which ends soon after the finger lifts.
 */
using Host;
using UnityEngine;
using Xunit;

public class ReactionTests
{
	[Fact]
	public void TheCharacterEntersIdlesBlinksReactsAndFollowsTheFinger()
	{
		Player player = Run.Fresh("Salon");
		Animation animation = Salon.Holder.character.GetComponent<Animation>();
		Assert.True(animation.IsPlaying("enter"));
		player.Wait(2);
		Assert.True(animation.IsPlaying("idle1") || animation.IsPlaying("idle2"));

		// Steps at most 8 * FramesPerSecond frames and stops on the first blink frame, so a late
		// blink fails the next assert instead of looping on.
		for (int i = 0; i < 8 * Player.FramesPerSecond && !animation.IsPlaying("blink"); i++) player.Frame();
		Assert.True(animation.IsPlaying("blink"));

		Transform face = GameObject.Find("face").transform, head = GameObject.Find("head").transform;
		Vector3 rest = face.localPosition;
		System.Func<Transform, float> screenX = t => Camera.main.WorldToScreenPoint(t.position).x;
		foreach (float x in new[] { 900f, 124f })
		{
			float faceAt = screenX(face), headAt = screenX(head);
			player.Down(0, new Vector2(x, 600));
			player.Wait(1);
			// The product is positive only when the shift has the same sign as the finger's offset
			// from x = 512: at 900 the face must move right, at 124 left.
			Assert.True((screenX(face) - faceAt) * (x - 512) > 0);
			Assert.True((screenX(head) - headAt) * (x - 512) > 0);
			player.Up(0);
			player.Wait(2);
			Assert.True(Vector3.Distance(rest, face.localPosition) < 0.0005f);
		}

		Salon.NextPage(player);
		Salon.Pick(player, "RedBucket");
		Hair hair = Salon.FrontStrand();
		player.Down(0, Salon.OnScreen(hair, 2));
		player.Move(0, Salon.OnScreen(hair, 2) + new Vector2(10, 0), 5);
		Assert.True(animation.IsPlaying("face_spray_start") || animation.IsPlaying("face_spray"));
		player.Up(0);
		player.Wait(0.1f);
		Assert.True(animation.IsPlaying("idle1") || animation.IsPlaying("idle2"));
	}
}
