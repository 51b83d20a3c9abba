/*
 * Drives an analog clock from system time and tints outdoor objects by time of day. UpdateAngles
 * starts Tick, which waits a second and calls UpdateAngles again, so the two form a
 * once-per-second loop. Each pass recomputes seconds since midnight, rotates both arms, picks one
 * of eight colors and blends toward it, and publishes the result to SharedGameState.
 */
using System.Collections;
using System.Collections.Generic;
using Random=UnityEngine.Random;
using System;
using UnityEngine;

public class Clock : MonoBehaviour
{
	public GameObject hoursArm;
	public GameObject minutesArm;
	public GameObject outdoorWalls;
	public GameObject outsideObjects;
	public GameObject outsideSign;
	public Color[] colors = new Color[8];
	private int currentColor = 0;
    private float seconds;
	
	void Start () {
        System.DateTime Now = DateTime.Now;
        this.seconds = Now.Minute * 60 + Now.Hour * 3600 + Now.Second;

		this.UpdateAngles();
        this.tickColor();
        // A factor of 1 jumps straight to the target color at startup.
        this.UpdateColors(1);
	}
	
	IEnumerator Tick()
	{
        yield return new WaitForSeconds(1);
        this.UpdateAngles();
	}
	
	void UpdateAngles() {
        System.DateTime Now = DateTime.Now;
        this.seconds = Now.Minute * 60 + Now.Hour * 3600 + Now.Second;
		

		//RESOLVE ANGLES
		float hoursAngle = this.seconds / 3600f;
		// Floored, so the minute arm steps once per minute instead of sweeping.
		float minutesAngle = Mathf.Floor((this.seconds / 60) % 60);
		
		if (hoursAngle > 12)
			hoursAngle = hoursAngle - 12;
		
		// Example: 15:30 gives 15.5 hours, folded to 3.5, which is 105 degrees.
		float hoursDelta = hoursAngle/12 * 360;
		float minutesDelta = minutesAngle/60 * 360;

		hoursArm.transform.rotation = Quaternion.Euler(new Vector3(0, 0, hoursDelta));
		minutesArm.transform.rotation = Quaternion.Euler(new Vector3(0, 0, minutesDelta));

        StartCoroutine(Tick());

        this.tickColor();
        // Each tick moves only a small, frame-time-scaled fraction toward the target.
        UpdateColors(0.5f * Time.deltaTime);
	}

    private void tickColor()
    {
        //Color
        float hoursValue = Mathf.Floor(this.seconds / 3600);
        float hourPercentage = hoursValue / 24;
        // Splits the day into eight three-hour slots; hour 14 gives 14/24*8 = 4.67, which is slot
        // 4.
        this.currentColor = (int)(hourPercentage * 8);

        if (this.currentColor < 0)
            this.currentColor = 0;
        else if (this.currentColor > 7)
            this.currentColor = 7;
    }

    private void UpdateColors(float fadeFactor)
    {
        Color current = outdoorWalls.GetComponent<Renderer>().material.color;
        current = Color.Lerp(current, colors[currentColor], fadeFactor);

        outdoorWalls.GetComponent<Renderer>().material.color = current;
        outsideSign.GetComponent<Renderer>().material.color = current;
        outsideObjects.GetComponent<Renderer>().material.color = current;
        SharedGameState.Instance.outdoorColor = current;
    }
}
