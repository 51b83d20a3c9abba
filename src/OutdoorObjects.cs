/*
 * Keeps a bounded crowd of background figures moving back and forth between two spawn positions.
 * Start collects the non-empty name lists into layers. Each frame, Update moves every object,
 * destroys the ones that passed their target, and tries to add one more while the count is below
 * maxNumberOfObjects. addObject picks a random layer, prefab name and direction, and gives up for
 * that frame if the prefab is already present or another object shares the same layer and
 * direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OutdoorObjects : MonoBehaviour {
    public int maxNumberOfObjects;
    public List<string> cars = new List<string>();
    public List<string> pedestrians = new List<string>();
    /// <summary>
    /// When both lists are non-empty, cars is index 0 and pedestrians is index 1. This index is
    /// stored in OutdoorObject.layer.
    /// </summary>
    public ArrayList layers = new ArrayList();
    /// <summary>
    /// Spawned GameObjects owned by this component; they leave the list only through removeObject,
    /// which also destroys them.
    /// </summary>
    private ArrayList objects = new ArrayList();
    public Vector3 spawnPosition1;
    public Vector3 spawnPosition2;
    
    private void Start() {
        
        if(cars.Count > 0) {
            layers.Add(cars);
        }
        if(pedestrians.Count > 0) {
            layers.Add(pedestrians);
        }
        
        addMaxNumberOfObjects();
    }
    
    private void addObject() {
        if(layers.Count == 0) { return; }
        int layerIndex = UnityEngine.Random.Range(0, layers.Count);
        List<string> layer = layers[layerIndex] as List<string>;
        if(layer.Count == 0) { return; }
        int spriteIndex = UnityEngine.Random.Range(0, layer.Count);
        string spriteName = layer[spriteIndex];
        bool goingLeft = UnityEngine.Random.value > 0.5f;
        
        
        // A conflicting pick is rejected rather than retried. Because only one object is allowed
        // per layer-and-direction pair, there are at most two per layer, so cars plus pedestrians
        // allow at most four objects whatever maxNumberOfObjects is.
        foreach(GameObject gameObject in objects) {
            OutdoorObject outdoorObject = gameObject.GetComponent<OutdoorObject>();
            if(outdoorObject.prefabName == spriteName) {
                return;
            }
            if(outdoorObject.goingLeft == goingLeft && outdoorObject.layer == layerIndex) {
                return;
            }
        }
        
        GameObject sprite = GameObject.Instantiate(Resources.Load("OutdoorObjects/" + spriteName)) as GameObject;
        OutdoorObject outdoorObject2 = sprite.GetComponent<OutdoorObject>() as OutdoorObject;
        outdoorObject2.layer = layerIndex;
        // goingLeft here starts at spawnPosition2 and heads to spawnPosition1. Initialize then
        // derives its own goingLeft from the x values.
        if(goingLeft) {
            sprite.transform.position = spawnPosition2;
            outdoorObject2.targetPosition = spawnPosition1;
        }
        else {
            sprite.transform.position = spawnPosition1;
            outdoorObject2.targetPosition = spawnPosition2;
        }
        sprite.transform.parent = gameObject.transform;
        // Initialize reads the position and targetPosition set above, so both must be assigned
        // before this call.
        outdoorObject2.Initialize();
        outdoorObject2.prefabName = spriteName;
        objects.Add(sprite);
    }
    
    private void addMaxNumberOfObjects() {
        // At most one object is added per call, so the crowd grows by one per frame at best.
        if(objects.Count < maxNumberOfObjects) {
            addObject();
        }
    }
    
    private void removeObject(GameObject g) {
        if(objects.Contains(g)) {
            objects.Remove(g);
        }
        Destroy(g);
    }
    
    void Update () {
        
        // Finished objects are collected first because removing from objects inside its own
        // foreach would invalidate the enumerator.
        ArrayList objectsToRemove = new ArrayList();
        foreach(GameObject gameObject in objects) {
            OutdoorObject outdoorObject = gameObject.GetComponent<OutdoorObject>(); 
            outdoorObject.Move();
            if(outdoorObject.didReachDestination()) {
                objectsToRemove.Add(gameObject);
            }
        }
        
        foreach(GameObject gameObject in objectsToRemove) {
            removeObject(gameObject);
        }
        
        addMaxNumberOfObjects();
    }
}
