/*
 * Represents a single shampoo foam blob attached to one point of a hair strand. Start creates the
 * plane visual as a child and gives the blob a random size and a tiny random depth offset.
 * LateUpdate then pins the plane to the followed strand point each frame, after other updates have
 * moved the hair. Paint tints the vertex colors, Bounce plays a one-shot bounce, and Kill runs a
 * staggered exit: a random delay, an occasional particle burst, the destroy animation, then
 * removal of both objects.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShampooParticle : MonoBehaviour {
    public Hair objectToFollow;
    /// <summary>
    /// Index into the followed strand's m_Points; it must be within that array.
    /// </summary>
    public int pointIndex = 1;
    public GameObject shampooParticleSystem;

    private bool killed;
    private bool willBeKilled;
    private float zOffset;

    private void Start() {
        shampooParticleSystem = (GameObject)Instantiate(Resources.Load("Hair/ShampooPlane", typeof(GameObject)));
        shampooParticleSystem.transform.parent = gameObject.transform;
        // Uniform scale between 0.4 and 1.1.
        float randomScale = Random.value*0.7f + 0.4f;
        transform.localScale = new Vector3(randomScale, randomScale, 1.0f);
        // Adds up to 0.0001 of depth so overlapping blobs get distinct z values.
        zOffset = 0.009f + Random.value * 0.0001f;
    }
    
    public void Paint(Color color) {
        var filter = (MeshFilter)shampooParticleSystem.GetComponent("MeshFilter");
        // The target color is the given color pushed 70% toward white, and each call moves the
        // first four vertex colors 10% toward it. For red, the target is (1, 0.7, 0.7), and a
        // white vertex becomes (1, 0.97, 0.97). The mesh must have at least four vertex colors.
        Color alphaColor = Color.Lerp(color, Color.white, 0.7f);
        Color[] colors = filter.mesh.colors;
        for(int i=0; i<4; i++) {
            ref Color currentColor = ref colors[i];
            currentColor = Color.Lerp(colors[i], alphaColor, 0.1f);
        }
        // mesh.colors returns a copy, so the edited array has to be assigned back.
        filter.mesh.colors = colors;
    }

    public void Bounce() {
        // Does not restart while any clip on the plane is playing, including the destroy clip.
        if (!shampooParticleSystem.GetComponent<Animation>().isPlaying) {
            shampooParticleSystem.GetComponent<Animation>().Play("shampoo_bounce");
        }
    }
    
    public void Kill() {
        // willBeKilled makes repeated Kill calls start only one ScaleDown.
        if (willBeKilled) {
            return;
        }
        willBeKilled = true;
        StartCoroutine(ScaleDown());
    }
    
    IEnumerator ScaleDown() {
        yield return new WaitForSeconds(Random.value * 0.5f); //time in seconds
        // About a 10% chance of a particle burst, which is destroyed after 2 seconds.
        if(Random.value > 0.9f) {
            var particle = (ParticleSystem)Instantiate(Resources.Load("Particles/ShampooParticle", typeof(ParticleSystem)));
            particle.transform.position = shampooParticleSystem.transform.position;
            Destroy(particle.gameObject, 2f);
        }

        shampooParticleSystem.GetComponent<Animation>().Play("shampoo_destroy");
        StartCoroutine(RemoveMe());
    }
    
    IEnumerator RemoveMe() {
        yield return new WaitForSeconds(0.35f); //time in seconds
        // killed stops LateUpdate from reading objectToFollow or moving the plane that is being
        // destroyed.
        killed = true;
        Destroy(shampooParticleSystem);
        Destroy(gameObject);
    }
    
    void LateUpdate() {
        if(killed) { return; }
        Vector3 pointPosition = objectToFollow.customLineRenderer.transform.TransformPoint(objectToFollow.customLineRenderer.m_Points[pointIndex].position);
        // Base depth is 0.09 plus the jitter; back hair is shifted 0.13 lower in z.
        pointPosition.z = 0.09f + zOffset;
        if(objectToFollow.isBackHair) {
            pointPosition.z -= 0.13f;
        }
        shampooParticleSystem.transform.position = pointPosition;
    }
}
