/*
 * Runs a character's hair and grooming tools. Start subscribes to SharedGameState events, builds
 * the tool table and looks up the tools and sounds. SetupHair turns tagged child objects into Hair
 * components and merges their meshes into one SkinnedMeshRenderer mesh. Every hair's line renderer
 * then writes into shared vertex, colour and uv arrays at its own offset. HandleInput passes
 * finger movement to the active tool, and Update runs queued hair updates and random particles;
 * both push the edited arrays back into the mesh. DropAccessory and DropHat attach a dropped
 * accessory to the nearest hair or to a face, hat or neck collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class CharacterHolder : MonoBehaviour, IFreemiumStateListener
{
    public bool ignoreAll = false;
    public GameObject character;
    public GameObject headCollider;
    private List<Hair> hairShafts = new List<Hair>();
    public ToolSounds toolSounds;
    public CharacterAnimation characterAnimation;
    ArrayList interactiveTools = new ArrayList();
    public Hair[] hairs;
    public bool canTouchBeard = false;
    /// <summary>
    /// Number of entries in hairs; loops use this count rather than hairs.Length.
    /// </summary>
    public int hairCount = 0;
    public Material mat;
    /// <summary>
    /// Indexed by (int)ActiveTool. Slots 1 to 14 are filled and slot 0 stays null, so every lookup
    /// is guarded by a "&gt; ActiveTool.NONE" check.
    /// </summary>
    public ToolImplementation[] toolImplementations;
    /// <summary>
    /// Count of pending frames of full hair simulation. Update uses one per frame while no mouse
    /// button is held, so a value of 3 gives three frames.
    /// </summary>
    public int hairUpdates = 0;
    public HashSet<int> activeToolIndexes;

    /// <summary>
    /// Null means no stroke is in progress, so the next HandleInput only records a starting
    /// position.
    /// </summary>
    Point lastMousePosition;
    int beardCount = 0;
    float characterPosX = 0.0f;
    SkinnedMeshRenderer mr;
    /// <summary>
    /// Unity's mesh getters return copies, so these arrays are the working buffers. Each hair's
    /// renderer writes into them, and they only show on screen when assigned back to mr.sharedMesh.
    /// </summary>
    private Color32[] colors;
    private Vector3[] vertices;
    private Vector2[] uv;

    float dt;

    void Start() {

        // With ignoreAll set, none of the setup or event subscriptions below happen, and Update
        // also returns at once.
        if (ignoreAll) {
            return;
        }

        SharedGameState.Instance.ChangedActiveTool += new SharedGameState.ChangedToolEventHandler (OnChangedActiveTool);
        SharedGameState.Instance.FreemiumStateChange += OnFreemiumStateChange;

        InitilizeToolImplementations();

        GameObject[] interactiveToolsArray = GameObject.FindGameObjectsWithTag("InteractiveTools");
        interactiveTools.AddRange(interactiveToolsArray);
        
        headCollider = GameObject.Find("HeadCollider");
        character.AddComponent<CharacterAnimation>();
        GameObject soundsGameObject = GameObject.Find("Sounds");
        // Finding the object tagged "InteractiveTools" and the "Sounds" object by name means both
        // must already exist in the scene when Start runs.
        toolSounds = soundsGameObject.GetComponent("ToolSounds") as ToolSounds;
        characterAnimation = character.GetComponent("CharacterAnimation") as CharacterAnimation;
    }

    void OnDestroy() {
        // Start subscribes once, so the handlers stay until the holder is gone.
        SharedGameState.Instance.ChangedActiveTool -= new SharedGameState.ChangedToolEventHandler (OnChangedActiveTool);
        SharedGameState.Instance.FreemiumStateChange -= OnFreemiumStateChange;
        vertices = null;
        uv = null;
        colors = null;
        Destroy(mr);
    }

	void InitilizeToolImplementations() {
		// Each tool is Initialized and handed this holder as c. The loop expects every slot from 1
		// to 14 to be filled, so removing a tool here without adjusting the loop would throw.
		toolImplementations = new ToolImplementation[15];
		toolImplementations[1] = new ToolComb();
		toolImplementations[6] = new ToolCut();
		toolImplementations[2] = new ToolCurl();
		toolImplementations[3] = new ToolStraighten();
		toolImplementations[9] = new ToolFrizz();
		toolImplementations[7] = new ToolBlowdry();
		toolImplementations[11] = new ToolShampoo();
		toolImplementations[8] = new ToolGrow();
		toolImplementations[10] = new ToolShave();
		toolImplementations[12] = new ToolCamera();
		toolImplementations[13] = new ToolTowel();
		toolImplementations[4] = new ToolPaint();
		toolImplementations[5] = new ToolShower();
		toolImplementations[14] = new ToolRazor();

		for (int i = 1; i < 15; ++i) {
			ToolImplementation toolImplementation = toolImplementations[i];
			toolImplementation.Initialize();
			toolImplementation.c = this;
		}
	}

	/// <summary>
	/// Gives every child tagged transformTag a Hair, built from the colours on its HairInfo.
	/// </summary>
	private void AddHairsWithTag(string transformTag, float maxLength, bool isBeard, bool isMustache) {
		ArrayList hairs = new ArrayList();
		GameObjectUtils.findChildrenWithTag (transformTag, character, hairs);
		foreach ( GameObject go in hairs ) {
			HairInfo hairInfo = go.GetComponent<HairInfo>();

			Color32 rootColor = hairInfo.rootColor;
			Color32 baseColor = hairInfo.baseColor;
			Color32 centerColor1 = hairInfo.centerColor1;
			Color32 centerColor2 = hairInfo.centerColor2;
			Color32 tipColor = hairInfo.tipColor;

			// Forces every colour to be fully opaque, whatever alpha HairInfo holds.
			rootColor.a = centerColor2.a = baseColor.a = tipColor.a = centerColor1.a = 255;
		
			// The x scale, times 1.3, is passed to the hair before the transform is reset to unit
			// scale.
			float originalScale = go.transform.localScale.x;
			Hair hair = go.AddComponent<Hair>();
			hair.InstallInTarget(go, maxLength, originalScale * 1.3f, baseColor, tipColor, centerColor1, centerColor2, rootColor, hairInfo.hairVariance, isBeard, isMustache);
			hair.isBackHair = hairInfo.isBackHair;
			hairShafts.Add(hair);
			go.transform.localScale = new Vector3(1, 1, 1);
		}
	}

    /// <summary>
    /// Builds all the hair and must run before HandleInput, Update or ReloadData, which all use mr
    /// and hairs. Head hair, beard and mustache get maximum lengths of 1.3, 1.0 and 0.5.
    /// </summary>
    public void SetupHair() {

		AddHairsWithTag ("Hair1", 1.3f, false, false);
		AddHairsWithTag("Beard1", 1.0f, true, false);
		AddHairsWithTag ("Mustache", 0.5f, true, true);

        MeshMerger mm = gameObject.AddComponent<MeshMerger>();

        int i = 0;
        mm.meshFilters = new MeshFilter[hairShafts.Count];
        foreach (Hair hair in hairShafts)
        {
            mm.meshFilters[i] = hair.customLineRenderer.GetComponent<MeshFilter>();
            // The Hair components stay disabled; the holder drives them through UpdateHair and the
            // tool implementations instead of their own updates.
            hair.enabled = false;
            i++;
        }
        mm.create();
        
        // SetupHair expects a SkinnedMeshRenderer on this object once mm.create() has run.
        mr = gameObject.GetComponent<SkinnedMeshRenderer>();
        int num = 0;
        int hairIndex = 0;
        hairCount = hairShafts.Count;
        hairs = new Hair[hairCount];
        vertices = mr.sharedMesh.vertices; 
        uv = mr.sharedMesh.uv;
        colors = mr.sharedMesh.colors32;
        foreach (Hair hair in hairShafts)
        {
            hair.customLineRenderer.m_Mesh = null;
            hair.customLineRenderer.m_Mesh = mr.sharedMesh;
            // Each hair owns numberOfPointsPerHair * 2 consecutive vertices. With 10 points per
            // hair, the offsets are 0, 20, 40 and so on.
            hair.customLineRenderer.indexOffset = num;
            hair.customLineRenderer.vertices = vertices;
            hair.customLineRenderer.colors = colors;
            hair.customLineRenderer.uv = uv;
            num += SharedGameState.Instance.numberOfPointsPerHair * 2;
            hairs[hairIndex++] = hair;
            
            // The per-hair MeshFilter and MeshRenderer are removed because the merged mesh now
            // draws the hair.
            MeshFilter mf = hair.gameObject.GetComponent<MeshFilter>();
            Destroy(mf);  
            MeshRenderer meshRenderer = hair.gameObject.GetComponent<MeshRenderer>();
            Destroy(meshRenderer);
        }

        //Will only deactivate the children of the given gameobjcet containing the name
        //so we dont have to deactivate the entire kid hirearhcy
        DeactivateChildrenOfName(character, "HeadHairGroup");

        for (int j = 0; j < hairCount; j++)
        {
            hairs[j].UpdatePositions();
            hairs[j].customLineRenderer.setCurlFrame(0);
            hairs[j].InitialCalculations();
        }
        // Once the list is null, a second SetupHair would find nothing to add hairs to.
        hairShafts = null;
        mr.sharedMesh.vertices = vertices;
        mr.sharedMesh.uv = uv;
        mr.sharedMesh.colors32 = colors;
        Destroy(mm);
    }

    /// <summary>
    /// Pushes the cached arrays into the mesh again, for callers that changed them outside
    /// HandleInput or Update.
    /// </summary>
    public void ReloadData()
    {
        mr.sharedMesh.vertices = vertices;
        mr.sharedMesh.uv = uv;
        mr.sharedMesh.colors32 = colors;
    }

    /// <summary>
    /// Ends a touch. It clears grab flags, switches off every interactive tool and the active tool
    /// implementation, and stops all tool sounds.
    /// </summary>
    public void touchUp()
    {
        canTouchBeard = false;

        for (int i = 0; i < hairCount; i++) {
            hairs[i].wasGrabbedLastFrame = false;
        }

        foreach (GameObject go in interactiveTools)
        {
            InteractiveTool interactiveTool = (InteractiveTool)go.GetComponent("InteractiveTool");
            interactiveTool.setInactive();
        }

		if (SharedGameState.Instance.activeTool > ActiveTool.NONE) {
			toolImplementations [(int)SharedGameState.Instance.activeTool].SetActive (false);
		}

        toolSounds.StopAllSounds();
    }

    void OnChangedActiveTool (ActiveTool oldTool)
	{
		// Only the previous tool is switched off here; a value of NONE or lower has no slot in the
		// table.
		if (oldTool > ActiveTool.NONE) {
			toolImplementations[(int)oldTool].SetActive (false);
		}
    }

    void Update()
    {

        if (ignoreAll) {
            return;
        }
        
        // Random.value is between 0 and 1, so a wet particle fires on about 20% of frames and a
        // shampoo particle on about 10%. Random.Range with ints leaves out its upper bound, so the
        // index stays below hairCount.
        if (UnityEngine.Random.value > 0.8)
        {
            int hairIndex = UnityEngine.Random.Range(0, hairCount);
            hairs[hairIndex].UpdateWetParticle();
        }

        if (UnityEngine.Random.value > 0.9)
        {
            int hairIndex = UnityEngine.Random.Range(0, hairCount);
            hairs[hairIndex].PlayShampooParticle();
        }
        
        // While the button is held, the stroke position is kept and the queued simulation waits.
        if (Input.GetMouseButton(0))
        {
            return;
        }
        // Clearing the position on release makes the next stroke start fresh instead of jumping
        // from the old point.
        lastMousePosition = null;
        if (hairUpdates > 0)
        {
            for (int i = 0; i < hairCount; i++)
            {
                hairs[i].UpdateHair();
            }
            hairUpdates--;
            mr.sharedMesh.vertices = vertices;
        }
    }
    /// <summary>
    /// Expects SetupHair to have run. The tool gets the current and previous world positions plus
    /// the smoothed frame time, then the edited arrays are written back and the current position
    /// becomes the previous one.
    /// </summary>
    public void HandleInput(int currentFinger)
    {
        dt = Time.smoothDeltaTime;
        FingerGestures.Finger finger = FingerGestures.GetFinger(currentFinger);
        Vector3 pos = FingerUtils.GetWorldPos(finger.Position);
        if (lastMousePosition == null)
        {
            lastMousePosition = new Point();
            lastMousePosition.p = (pos);             
            return;
        }

		if ( SharedGameState.Instance.activeTool > ActiveTool.NONE ) {
			toolImplementations[ (int)SharedGameState.Instance.activeTool ].Action( pos, lastMousePosition.p, dt );
		}

        mr.sharedMesh.vertices = vertices;
        mr.sharedMesh.colors32 = colors;
        mr.sharedMesh.uv = uv;
        lastMousePosition.p = (pos);
    }

    //returns true if the accessory was installed on a hair or on a hat collider, false otherwise
    public bool DropAccessory(GameObject accessory)
    {

        // MY_INT holds the index of the best hair, with -1 meaning none found. Only points closer
        // than 0.1 count.
        int MY_INT = -1;
        float dist = 0.1f;
        Vector3 worldPos = accessory.transform.position;
        
        //loops through all the hairs and through all the particles, finding the one that is closest
        for (int j = 0; j < hairCount; j++)
        {
            Hair attachedHair = hairs[j];
            // The drop point is moved into the hair's local space. Vector2.Distance then compares
            // only x and y.
            Vector3 p = attachedHair.transform.InverseTransformPoint(worldPos);
            for (int i = 0; i < attachedHair.customLineRenderer.vertexCount; i++)
            {
                Vector3 particlePos = attachedHair.customLineRenderer.m_Points[i].position;
                float distance = Vector2.Distance(particlePos, p);
				if (attachedHair.isBackHair)
				{
					// Back hairs get a 0.02 penalty so front hairs win close cases. A front point
					// at 0.05 beats a back point at 0.04, which becomes 0.06.
					distance += .02f;
				}
                if (distance < dist)
                {
                    dist = distance;
                    MY_INT = j;
                }
            }
        }
        
        Accessory accessoryAccessory = accessory.GetComponent<Accessory>();

        if (MY_INT > -1)
        {
			Hair hair = hairs[MY_INT];
			// A back hair is tried as a hat drop first; if that fails, the accessory still goes on
			// the hair. When no point is within range, DropHat is not tried at all.
			if (hair.isBackHair && DropHat(accessory)) {
				return true;
			}

            accessoryAccessory.InstallInHair(hair);

            return true;
        }  

        return false;
    }

    //the accessory is automatically a hat
    public bool DropHat(GameObject hat)
    {
        Accessory accessory = hat.GetComponent<Accessory>();
        //the colliders we wish to try hat installing onto
        ArrayList hatFitters = new ArrayList();

        // Candidates are tried in the order face, hats, neck, and the first match wins. The face
        // collider is offered only to accessories that are not hats.
        GameObject faceCollider = GameObject.Find("FaceCollider");
        if (faceCollider != null && !accessory.isHat)
        {
            hatFitters.Add(faceCollider);
        }

        GameObject hatsCollider = GameObject.Find("HatsCollider");
        if (hatsCollider != null)
        {
            hatFitters.Add(hatsCollider);
        }

        GameObject neckCollider = GameObject.Find("NeckCollider");
        if (neckCollider != null)
        {
            hatFitters.Add(neckCollider);
        }

        Vector3[] corners = getCornersForObject (accessory.gameObject);

        //Is at least 2 corner vertices are overlapping or one is intersected at least once the ccessory drops onto the hat
        foreach (GameObject hatFitter in hatFitters)
        {
            int overlappedVertices = 0;
            // Every ordered pair of distinct corners is raycast, covering edges and diagonals in
            // both directions. Each ray is limited to the distance between the two corners, so any
            // hit installs the accessory at once.
            for (int i = 0; i < 4; i++){
                for (int j = 0; j < 4; j++){
                    corners[i].z = 0;
                    if(i == j){
                        continue;
                    }
                    Ray ray = new Ray();
                    ray.origin = corners[i];
                    ray.direction = (corners[j] - corners[i]);
                    RaycastHit hit;
                    if(hatFitter.GetComponent<Collider>().Raycast(ray, out hit, (Vector3.Distance(corners[i], corners[j])))){
                        accessory.InstallInTarget(hatFitter);
                        return true;
                    }
                }
                if (hatFitter.GetComponent<Collider>().bounds.Contains(corners[i])){
                    overlappedVertices++;
                }
            }
            // Without a ray hit, at least two corners must lie inside the collider's axis-aligned
            // bounds.
            if (overlappedVertices > 1){
                accessory.InstallInTarget(hatFitter);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the box's four corners in world space in the order top-left, top-right, bottom-left,
    /// bottom-right. The cast to BoxCollider throws if the collider is of another type.
    /// </summary>
    Vector3[] getCornersForObject(GameObject g){
        Matrix4x4 m = g.transform.localToWorldMatrix;
        Quaternion rotationCache = g.transform.rotation;
        // Zeroing the rotation makes bounds.extents unrotated, and dividing by localScale brings
        // them to local size. The matrix taken before the reset puts the real rotation and scale
        // back on the corners.
        g.transform.rotation = Quaternion.identity;
        Vector3[] corners = new Vector3[4];
        Vector3 extents = g.GetComponent<Collider>().bounds.extents;
        extents.x = extents.x / g.transform.localScale.x;
        extents.y = extents.y / g.transform.localScale.y;
        float z = 0;
        BoxCollider collider = (BoxCollider)g.GetComponent<Collider>();
        Vector3 origCenter = collider.center;
        corners[0] = m.MultiplyPoint(new Vector3(origCenter.x - extents.x, origCenter.y + extents.y, z));
        corners[1] = m.MultiplyPoint(new Vector3(origCenter.x + extents.x, origCenter.y + extents.y, z));
        corners[2] = m.MultiplyPoint(new Vector3(origCenter.x - extents.x, origCenter.y - extents.y, z));
        corners[3] = m.MultiplyPoint(new Vector3(origCenter.x + extents.x, origCenter.y - extents.y, z));
        g.transform.rotation = rotationCache;
        return corners;
    }

    /// <summary>
    /// Recurses into every child, even under a matching object that has just been deactivated, so
    /// matches nested at any depth are all switched off.
    /// </summary>
    public void DeactivateChildrenOfName(GameObject current, string name)
    {
        if (current.transform.name == name)
        {
            current.SetActive(false);
        }
        
        for (int i = 0; i < current.transform.childCount; i++)
        {
            DeactivateChildrenOfName(current.transform.GetChild(i).gameObject, name);
        }
    }

    /// <summary>
    /// Depth-first search in which a matching parent is added before its children; current itself
    /// is checked too.
    /// </summary>
    public void PopulateListWithChildrenOfName(Transform current, string name, List<GameObject> list)
    {
        if (current.name == name)
        {
            list.Add(current.gameObject);
        }

        for (int i = 0; i < current.transform.childCount; i++)
        {
            PopulateListWithChildrenOfName(current.GetChild(i), name, list);
        }
    }

    /// <summary>
    /// Handler for the FreemiumStateChange subscription made in Start; its body is empty.
    /// </summary>
    public void OnFreemiumStateChange (FreemiumState state)
    {
    }
}
