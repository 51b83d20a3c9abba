/*
 * Shows this object's children as a horizontal strip of characters driven by touch. Drags move the
 * strip, and touch up picks currentPage either by swipe or by the nearest child. Each frame Update
 * scales the children by their distance from this object and, unless a finger is down, springs the
 * current page toward x 0. A tap that hits any collider stores that page's character in
 * SharedGameState, spins it, then loads another scene.
 */
using UnityEngine;
using System.Collections;


public class CharacterSelection : MonoBehaviour
{
    /// <summary>
    /// Index into photos; swipes clamp it to 0 through 3.
    /// </summary>
    int currentPage = 0;
    ArrayList photos = new ArrayList();
    /// <summary>
    /// While true, Update rescales but skips the spring.
    /// </summary>
    bool isDragging;
    Vector2 startPosition;

    void Start()
    {

        Application.targetFrameRate = 60;

        float xPos = 0;
        
        // Hierarchy order becomes page order; children land at x 0, 2.4, 4.8 and so on, keeping
        // their y and z.
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            photos.Add(child);
            
            Vector3 position = child.transform.position;
            position.x = xPos;
            child.transform.position = position;
            xPos += 2.4f; // spacing between characters
        }
    }
    
    void OnEnable()
    {
        FingerGestures.OnFingerUp += onTouchUp;
        FingerGestures.OnFingerMove += onTouchMove;
        FingerGestures.OnFingerDown += onTouchDown;
    }
    
    void OnDisable()
    {
        FingerGestures.OnFingerUp -= onTouchUp;
        FingerGestures.OnFingerMove -= onTouchMove;
        FingerGestures.OnFingerDown -= onTouchDown;
    }
    
    void onTouchDown(int fingerIndex, Vector2 fingerPos)
    {
        startPosition = fingerPos;
        isDragging = true;
    }
    
    void onTouchMove(int fingerIndex, Vector2 fingerPos)
    {
        
        Vector2 previous = FingerGestures.GetFinger(fingerIndex).PreviousPosition;
        Vector2 current = FingerGestures.GetFinger(fingerIndex).Position;
        
        // Both points are projected at one depth, so their world x difference is the finger's move
        // in scene units.
        float zDepth = Camera.main.transform.position.z;
        
        Vector3 curPos = new Vector3(current.x, current.y, zDepth);
        Vector3 prevPos = new Vector3(previous.x, previous.y, zDepth);
        
        Vector3 worldCur = Camera.main.ScreenToWorldPoint(curPos);
        Vector3 worldPre = Camera.main.ScreenToWorldPoint(prevPos);
        
        float delta = worldCur.x - worldPre.x;
        
        
        foreach (GameObject child in photos)
        {
            Vector3 pos = child.transform.position;
            pos.x += delta;
            child.transform.position = pos;
        }
        
    }
    
    void onTouchUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        isDragging = false;
        // This runs before the tap test, so a tap loads the page chosen here; a tap's small move
        // never passes the swipe threshold.
        if (timeHeldDown < .3f)
        {
            DetectSideSwipe(fingerPos);
        }
        else
        {
            GoToClosestPage();
        }
        
        float distance = Vector2.Distance(fingerPos, startPosition);
        
        // The finger hasnt moved much
        if (distance < 10)
        {
            DetectButtonPress(fingerPos);
        }
    }
    
    void DetectButtonPress(Vector2 fingerPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, -3f));
        RaycastHit hit;

        
        // Any collider hit counts; the loaded character is the current page, not the object
        // struck.
        if (!Physics.Raycast(ray, out hit)) return;
        
        LoadHairSalon(currentPage); // Load the new scene
    }
    
    void GoToClosestPage()
    {
        // The child with the smallest absolute x wins; one 99 units or further out is never
        // picked.
        float dist = 99.0f;
        int newIndex = -1;
        int curIndex = 0;
        
        foreach (GameObject child in photos)
        {
            float xDist = Mathf.Abs(child.transform.position.x);
            if (xDist < dist)
            {
                dist = xDist;
                newIndex = curIndex;
            }
            
            curIndex++;
        }
        
        currentPage = newIndex;
    }
    
    void DetectSideSwipe(Vector2 fingerPos)
    {
        float distance = startPosition.x - fingerPos.x;
        // The threshold is in screen pixels, the same 10 under which a touch counts as a tap.
        // Ending left of the start goes back one page.
        float directionThreshold = 10f;
        
        if (distance > directionThreshold)
        {
            currentPage--;
        }
        else if (distance < -directionThreshold)
        {
            currentPage++;
        }
        
        if (currentPage < 0)
        {
            currentPage = 0;
        }
        else if (currentPage > 3)
        {
            currentPage = 3;
        }
    }
    
    void Update()
    {

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            float distance = Vector2.Distance(transform.position, child.transform.position);
            
            Vector3 scale = child.transform.localScale;
            
            // At 2.4 units from this object the scale is 2 - 0.6 = 1.4; from 7.6 units on it stays
            // 0.1.
            float newScale = 2.0f - (distance * .25f);
            if (newScale < .1f) newScale = 0.1f;
            
            scale.x = scale.y = newScale;
            
            child.transform.localScale = scale;
        }


        if (isDragging) return;

        
        GameObject myGameObject = (GameObject)photos[currentPage];
        float delta = -myGameObject.transform.position.x;
        foreach (GameObject child in photos)
        {
            Vector3 pos = child.transform.position;
            // Equals pos.x + 0.05 * delta: a current page at x 2.0 moves to 1.9, then 1.805,
            // easing toward 0.
            pos.x = (pos.x * .95f) + ((pos.x + delta) * .05f); // SPRING
            child.transform.position = pos;
        }
        
    }
    
    private void LoadHairSalon(int selectedPhoto)
    {
        GameObject myGameObject = (GameObject)photos[currentPage];

        CharacterPhoto cp = (CharacterPhoto)myGameObject.GetComponent("CharacterPhoto");
        SharedGameState.Instance.setCharacterName(cp.model);
        // The haircut field used depends on the shared low-poly setting.
        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
            SharedGameState.Instance.currentHaircut = cp.haircutLow;
        else
            SharedGameState.Instance.currentHaircut = cp.haircut;
        
        // Once the spin ends, iTween calls LoadLevel on this object by name, so the scene changes
        // only after the animation.
        iTween.RotateBy(myGameObject, iTween.Hash("z", 1.0f, "oncomplete", "LoadLevel", "oncompletetarget", gameObject));


    }

    private void LoadLevel()
    {
        // The scene must be listed in the build settings to load by name.
        UnityEngine.SceneManagement.SceneManager.LoadScene("CharacterInstanceTest");
    }

}
