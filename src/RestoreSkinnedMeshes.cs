using UnityEngine;

/* 
Restore skinned meshes for iOS Pro controlled by Mecanim or Animations.

Workaround for Mecanim:
http://forum.unity3d.com/threads/140044-Accessing-Mesh-Vertices-and-Unity-crashes

Workaround for Animations:
http://forum.unity3d.com/threads/125549-Editing-skinnedmesh-vertices-colors-and-colors32-crashes-on-device
*/
public class RestoreSkinnedMeshes : MonoBehaviour 
{   
    /// <summary>
    /// Runs on both pause and resume. It rewrites every active skinned mesh's data so that iOS
    /// drops its native reference to the mesh buffers.
    /// </summary>
    void OnApplicationPause(bool paused) 
    {    
        // get all active skinned meshes
        Object[] skinnedMeshes = FindObjectsOfType(typeof(SkinnedMeshRenderer));
        
        // reset mesh vertices, colors and uv (intercepted by iOS Pro in native code without copy)
        foreach (Object skinnedMesh in skinnedMeshes) {
            SkinnedMeshRenderer myMeshRenderer = (SkinnedMeshRenderer)skinnedMesh;
            // Assigning each array to itself re-uploads a copy of it to the mesh. The mesh itself
            // stays unchanged.
            myMeshRenderer.sharedMesh.vertices = myMeshRenderer.sharedMesh.vertices; 
            myMeshRenderer.sharedMesh.colors = myMeshRenderer.sharedMesh.colors;
            myMeshRenderer.sharedMesh.colors32 = myMeshRenderer.sharedMesh.colors32;
            myMeshRenderer.sharedMesh.uv = myMeshRenderer.sharedMesh.uv;
        }
    }
}
