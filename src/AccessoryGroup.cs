/*
 * Hands out accessory names in a loop: each call returns the name at the stored index, then
 * advances it, wrapping back to 0 after the last.
 */
using UnityEngine;

[System.Serializable]
public class AccessoryGroup 
{
    public string[] accessories;
    public GameObject spawnGameObject;
    public GameObject currentGameObject;
    private int accessoryIndex;
    
    public string currentAccessoryName() 
    {
        string accessory = accessories[accessoryIndex];
        
        accessoryIndex ++;
        
        if (accessoryIndex >= accessories.Length) 
        {
            accessoryIndex = 0;
        }
        
        return accessory;
    }
}
