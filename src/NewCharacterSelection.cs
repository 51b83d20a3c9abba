using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// This is controller for the MainScene, it controls the 3D characters on that scene and reacts to the swipes and taps on that scene.
/// </summary>
public partial class NewCharacterSelection : MonoBehaviour
{
    private bool didSelectPhoto;
    public GameObject homeButton;
    private ArrayList photos = new ArrayList();
    private ArrayList renderCharacters = new ArrayList();
    public bool disableCharacters = true;

    void Start()
    {

#if UNITY_WEBGL
        homeButton.SetActive(false);
#endif

        Application.targetFrameRate = 60;

        float xPos = 0;
        
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            photos.Add(child);
            
            
            RenderCharacter rc = child.GetComponent<RenderCharacter>();

            if (rc != null)
            {
#if UNITY_WEBGL // Webgl currently fucks up with skinned materials
                rc.disabledCharacter.SetActive(false);
                rc.characterToRender.SetActive(true);
                renderCharacters.Add(rc);
#else
                if (disableCharacters == false) 
                {
                    rc.disabledCharacter.SetActive(false);
                    rc.characterToRender.SetActive(true);
                    renderCharacters.Add(rc);
                }
                else
                {
                    CharacterPhoto cp = rc.GetComponent<CharacterPhoto>();
                    cp.disableFur();
                }
#endif
            }
            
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
        selectedCompletionLevel = -1;

        isDragging = false;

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

    void Update()
    {

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            float distance = Vector2.Distance(transform.position, child.transform.position);
            
            Vector3 scale = child.transform.localScale;
            
            float newScale = 2.0f - (distance * .25f);
            if (newScale < .1f) newScale = 0.1f;
            
            scale.x = scale.y = newScale;
            
            child.transform.localScale = scale;
        }
        
        
        if (isDragging) return;

        
        GameObject myGameObject = (GameObject)photos[currentPage];
        
        if (nextScene)
        {
            if (destroyMyself)
            {
                Destroy(gameObject);
                return;
            }
            
            foreach(GameObject child in photos)
            {
                ParticleSystem[] pts = child.GetComponentsInChildren<ParticleSystem>(true);
                
                foreach(ParticleSystem ps in pts)
                {
                    ParticleSystem.EmissionModule em = ps.emission;
                    em.enabled = false; // Emits no particles
                }
            }
            
            float delta = 0.0f - myGameObject.transform.position.x;
            
            foreach (GameObject child in photos)
            {
                Vector3 pos = child.transform.position;
                pos.x += delta;
                pos.z += delta;

                iTween.MoveTo(child, pos, 0.5f);
                
                Vector3 scale = child.transform.localScale;
                scale.x = scale.y = scale.z = 0.0f;
                iTween.ScaleTo(child, scale, 0.4f);
                
            }
            
            destroyMyself = true;
        }
        else
        {
            if (arrowCanvas.enabled) {
                if (currentPage == 0) {
                    leftArrow.enabled = false;
                } else {
                    leftArrow.enabled = true;
                }

                if (currentPage == 3) {
                    rightArrow.enabled = false;
                } else {
                    rightArrow.enabled = true;
                }
            }

            float delta = -myGameObject.transform.position.x;
            foreach (GameObject child in photos)
            {
                Vector3 pos = child.transform.position;
                pos.x = (pos.x * .95f) + ((pos.x + delta) * .05f); // SPRING
                child.transform.position = pos;
            }
        }
        
    }

}
