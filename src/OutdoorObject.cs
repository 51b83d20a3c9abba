/*
 * Moves one background figure horizontally from the point where it was spawned toward a target
 * position. The spawner sets the transform position and targetPosition, then calls Initialize
 * once. Initialize chooses the facing and depth from the direction of travel, attaches an optional
 * looping sound, and schedules a random start delay. After that the owner calls Move each frame
 * and polls didReachDestination to decide when to remove the object, while a 0.2-second coroutine
 * loop keeps the mesh tinted with the shared outdoor color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OutdoorObject : MonoBehaviour {
    /// <summary>
    /// zOffsetLeft is the z depth used when the object travels toward larger x (goingLeft becomes
    /// true); zOffsetRight is used otherwise.
    /// </summary>
    public float zOffsetLeft;
    public float zOffsetRight;
    /// <summary>
    /// Clip name under Resources/Sounds/OutdoorSounds. An empty string means no AudioSource is
    /// added, and Move then skips the volume fade.
    /// </summary>
    public string soundClip;
    /// <summary>
    /// Set by the spawner to the index of the name list this prefab came from; the spawner uses it
    /// to allow one object per layer and direction.
    /// </summary>
    public int layer;
    [System.NonSerialized]
    public Vector3 targetPosition;
    [System.NonSerialized]
    public string prefabName;
    [System.NonSerialized]
    public bool goingLeft;
    private bool started;
    public float speed = 1;
    public GameObject mesh;

    public void Initialize() {
        float zOffset = zOffsetRight;
        // Travel toward larger x mirrors the sprite with a negative x scale, for example when
        // spawned at x = -10 with a target at x = 10.
        if(gameObject.transform.position.x < targetPosition.x) {
            gameObject.transform.localScale = new Vector3(-1,1,1);
            zOffset = zOffsetLeft;
            goingLeft = true;
        }
        // The target gets the same depth as the object, so the normalized direction in Move stays
        // flat in z and does not drift between depths.
        targetPosition.z = zOffset;
        
        Vector3 position = gameObject.transform.position;
        position.z = zOffset;
        gameObject.transform.position = position;
        if(soundClip.Length > 0) {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.clip = Resources.Load("Sounds/OutdoorSounds/" + soundClip) as AudioClip;
            audioSource.loop = true;
            audioSource.dopplerLevel = 5;
            audioSource.Play();
        }
        setAnimationSpeed();
        UpdateColors();
        StartCoroutine(StartMoving());
    }
    
    IEnumerator StartMoving() {
        // The delay is between 0 and 6 seconds, so objects spawned together start at staggered
        // times; Move does nothing until started is set.
        float waitTime = UnityEngine.Random.value * 6; //time in seconds
        yield return new WaitForSeconds(waitTime);
        started = true;
    }
    
    private void setAnimationSpeed() {
        // Idle animations play at 70% of the movement speed. Only direct children that have an
        // "idle" clip are changed.
        float newSpeed = this.speed * 0.7f;
        for(int i=0; i<gameObject.transform.childCount;i++) {
            GameObject child = gameObject.transform.GetChild(i).gameObject;
            if(child.GetComponent<Animation>() != null && child.GetComponent<Animation>()["idle"] != null) {
                child.GetComponent<Animation>()["idle"].speed = newSpeed;
            }
        }
    }
    
    public bool didReachDestination() {
        // Passing the target on the x axis counts as arrival. For example, with goingLeft true and
        // a target at x = 10, this returns true once x goes above 10.
        return (goingLeft && (gameObject.transform.position.x > targetPosition.x) || (!goingLeft && gameObject.transform.position.x < targetPosition.x));
    }
    
    public void Move() {
        if(!started) { return; }
        // The direction is recomputed and normalized every frame, so each step is speed *
        // deltaTime units; speed 2 at 0.02 s per frame moves 0.04 units.
        Vector3 direction =  targetPosition - gameObject.transform.position;
        direction.Normalize();
        direction = speed * direction * Time.deltaTime;
        gameObject.transform.position = gameObject.transform.position + direction;
        
        if(soundClip.Length <= 0) { return; }
        
        // Within 1 unit of the target the volume equals the remaining distance, so the sound fades
        // linearly to silence; at 0.25 units the volume is 0.25.
        float d = Vector3.Distance(gameObject.transform.position, targetPosition);
        if(d < 1) {
            AudioSource audioSource = gameObject.GetComponent<AudioSource>();
            audioSource.volume = d;
        }
    }
    
    /// <summary>
    /// Tick and UpdateColors start each other, so the tint refreshes every 0.2 seconds for as long
    /// as the object exists.
    /// </summary>
    IEnumerator Tick() {
        yield return new WaitForSeconds(0.2f);
        UpdateColors();
    }
    
    private void UpdateColors() {
        if(mesh != null) {
            mesh.GetComponent<Renderer>().material.color = SharedGameState.Instance.outdoorColor;
        }
        StartCoroutine(Tick());
    }
}
