/*
 * Plays a white flash, then a partial black overlay, and then removes its own component. flash()
 * sets both hold flags and starts Fade, so the sequence stalls until removeFlash and removeBlack
 * are called. At each frame end, Fade draws a full-screen quad. It runs through opaque white, a
 * hold, a fade-out, a one-second pause, a ramp to half black, a hold, and a fade back.
 */
using UnityEngine;
using System.Collections;

public class Flash : MonoBehaviour {
	
	private bool keepFlash = false;

    private bool keepBlack = false;


    void Start()
	{
	}
	
	IEnumerator Fade(float aFadeOutTime, float aFadeInTime, Color aColor)
	{
		
		//FIRST PART
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/aFadeOutTime)
		{
			yield return new WaitForEndOfFrame();
			FullscreenQuad.DrawFullScreenQuad(aColor, 1);
		}

        //SECOND PART
        for (float t = 0.0f; keepFlash || t < 0.5f; t += Time.deltaTime)
		{
			
			//Fixed time formula
			yield return new WaitForEndOfFrame();

			FullscreenQuad.DrawFullScreenQuad(aColor, 1);
		}

        //THIRD PART
        for (float t = 1f; t > 0.0f; )
        {
            yield return new WaitForEndOfFrame();

            // Steps by 2/aFadeInTime per second, so with 2.5 the fade takes about 1.25 seconds.
            t = Mathf.Clamp01(t - 2f * Time.deltaTime / aFadeInTime);
            FullscreenQuad.DrawFullScreenQuad(aColor, t);
        }

		//FOURTH PART
		
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime)
			yield return new WaitForEndOfFrame();

        //FIFTH PART ENTERING BLACK
        float z = -65.1f;
        for (float t = 0.0f; t < 0.5f; )
        {
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
            FullscreenQuad.DrawFullScreenQuad(Color.black, t, z);
        }


        //SIXTH PART STAY BLACK
        while (keepBlack)
        {
            yield return new WaitForEndOfFrame();
            FullscreenQuad.DrawFullScreenQuad(Color.black, 0.5f, z);
        }

        //SEVENTH PART
        for (float t = 0.5f; t > 0.0f; t-=Time.deltaTime)
        {
            yield return new WaitForEndOfFrame();
            FullscreenQuad.DrawFullScreenQuad(Color.black, t, z);
        }

        // Removes this component, not its GameObject, once the sequence ends.
        Destroy(this);
	}
	
	public void flash()
	{
        keepFlash = true;
        keepBlack = true;
		StartCoroutine(Fade(0.1f, 2.5f, Color.white));
	}

    public void removeBlack()
    {
        keepBlack = false;
    }

    public void removeFlash()
	{
		keepFlash = false;
	}
}
