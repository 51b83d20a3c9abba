/*
 * Renders a still image of each photo frame's character into its own temporary render texture, one
 * frame at a time, and then opens the start screen. Start collects the CharacterPhoto components
 * and calls renderAllCharacters. That call starts a renderCharacter coroutine for the next index;
 * the coroutine builds the model, renders it, tears it down and calls renderAllCharacters again,
 * so the chain runs until every photo is done. Freemium state changes show only the photos whose
 * state matches. animatePhoto rebuilds one character into a fresh texture, keeps the camera
 * rendering it and plays its select animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhotoRenderer : MonoBehaviour, IFreemiumStateListener {

    public GameObject[] photoFrames;
    public Camera renderCamera;
    public GameObject renderNode;
    private GameObject character;
    private CharacterHolder characterHolder;

    private Coroutine renderCharacterCoroutine;
    /// <summary>
    /// Index of the next photo to render; it is incremented when a render starts, so it can reach
    /// the photo count before the last render has finished.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Textures whose images stay on photo materials; they are released in OnDestroy.
    /// </summary>
    private List<RenderTexture> renderTextures = new List<RenderTexture>();
    private List<CharacterPhoto> characterPhotos = new List<CharacterPhoto>();

    void OnEnable()
    {
        SharedGameState.Instance.FreemiumStateChange += OnFreemiumStateChange;
    }

    void OnDisable()
    {
        SharedGameState.Instance.FreemiumStateChange -= OnFreemiumStateChange;
    }

    void Start()
    {
        loadCharacterPhotos();
        renderAllCharacters();
        // The event subscription only catches later changes, so the current state is applied once
        // here.
        OnFreemiumStateChange(SharedGameState.Instance.FreemiumState);
    }

    void OnDestroy()
    {
        if (renderCamera != null)
        {
            Destroy(renderCamera.targetTexture);
            Destroy(renderCamera);
        }
        Destroy(renderNode);

        foreach (RenderTexture texture in renderTextures)
            RenderTexture.ReleaseTemporary(texture);
        renderTextures.Clear();
        characterPhotos.Clear();
        renderTextures = null;
    }

    public void OnFreemiumStateChange(FreemiumState state)
    {
        UpdateActivePhotos(state);
    }

    void UpdateActivePhotos(FreemiumState state)
    {
        foreach (CharacterPhoto photo in characterPhotos)
        {
            // Photos for other freemium states are hidden and made untappable.
            if (photo.freemiumState == state)
            {
                // Only show active photo when done rendering characters
                photo.GetComponent<Collider>().enabled = HasFinishedRenderingCharacters();
                photo.gameObject.SetActive(true);
            }
            else
            {
                photo.GetComponent<Collider>().enabled = false;
                photo.gameObject.SetActive(false);
            }
        }
    }

    void loadCharacterPhotos()
    {
        currentIndex = 0;
        renderTextures.Clear();
        characterPhotos.Clear();

        foreach (GameObject photoFrame in photoFrames)
        {
            CharacterPhoto cPhoto = photoFrame.GetComponent<CharacterPhoto>();
            characterPhotos.Add(cPhoto);
            // Colliders stay off until every photo has been rendered.
            photoFrame.GetComponent<Collider>().enabled = false;
        }
    }

    bool HasFinishedRenderingCharacters()
    {
        // With three photos, this is true once currentIndex reaches 3.
        return currentIndex >= characterPhotos.Count;
    }

    void renderAllCharacters()
    {
        // Stops any earlier chain so that two coroutines never share the camera and character
        // fields.
        if (renderCharacterCoroutine != null)
        {
            StopCoroutine(renderCharacterCoroutine);
        }

        if (HasFinishedRenderingCharacters() == false)
        {
            // The post-increment picks the current photo and advances the index in one step.
            renderCharacterCoroutine = StartCoroutine(
                renderCharacter(characterPhotos[currentIndex++])
            );
        }
        else
        {
            GameObject coverPlane = GameObject.Find("CoverPlane");

            if (coverPlane != null)
            {
                coverPlane.SetActive(false);
            }

            FadeInStartScene r = gameObject.GetComponent<FadeInStartScene>();
            r.keepFlash = false;

            foreach (GameObject photoFrame in photoFrames)
            {
                // Rendering is complete, so every frame becomes tappable.
                photoFrame.GetComponent<Collider>().enabled = true;
            }

            SharedGameState.Instance.didShowStartScreen = true;
        }
    }

    RenderTexture getRenderTexture()
    {
        // Screens wider than 1024 pixels get 512x512 textures; all others get 256x256.
        if (Screen.width > 1024)
        {
            return RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.ARGB32);
        }
        return RenderTexture.GetTemporary (256, 256, 16, RenderTextureFormat.ARGB32);
    }

    IEnumerator renderCharacter(CharacterPhoto cPhoto)
    {
        RenderTexture r_tex = getRenderTexture();
        renderCamera.targetTexture = r_tex;

        GameObject photo = cPhoto.photo;
        photo.GetComponent<Renderer>().material.mainTexture = r_tex;
        renderCamera.enabled = true;
        initCharacter(cPhoto);

        // Draws into r_tex now, and the end-of-frame wait comes before the camera is disabled.
        renderCamera.Render();
        yield return new WaitForEndOfFrame();

        renderCamera.enabled = false;
        renderCamera.targetTexture = null;
        // The photo's material still shows this texture, so it is kept instead of released.
        renderTextures.Add(r_tex);
        RenderTexture.active = null;

        ResetCharacterAndHolder();

        // Destroy runs at the end of the frame, so waiting first lets UnloadUnusedAssets free the
        // destroyed model's assets.
        yield return new WaitForEndOfFrame();

        Resources.UnloadUnusedAssets();

        // Continues the chain with the next photo, or runs the completion branch.
        renderAllCharacters();
    }

    // Remove character and characterHolder objects and their children
    private void ResetCharacterAndHolder()
    {
        if (characterHolder != null)
        {
            characterHolder.gameObject.SetActive(false);

            if (characterHolder.character != null)
            {
                Destroy(characterHolder.character);
                characterHolder.character = null;
            }

            // Removes only the holder component; the model itself is destroyed through the
            // character field.
            Destroy(characterHolder);
            characterHolder = null;
        }

        if (character != null)
        {
            character.gameObject.SetActive(false);
            Destroy(character);
        }
    }

    void initCharacter(CharacterPhoto p)
    {
        string modelName = p.model;

        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
        {
            // For example, model "bob" loads "Characters/bob_low" when low-poly characters are in
            // use.
            modelName += "_low";
        }

        // Clears any previously built model before a new one is placed under renderNode.
        ResetCharacterAndHolder();
        character = Instantiate(Resources.Load<GameObject>("Characters/" + modelName));
        characterHolder = character.AddComponent<CharacterHolder>();
        characterHolder.character = character;
        characterHolder.SetupHair();
        characterHolder.ignoreAll = true;

        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
        {
            SaveHair.LoadHaircutIntoCharacterHolder(characterHolder, p.haircutLow);
        }
        else
        {
            SaveHair.LoadHaircutIntoCharacterHolder(characterHolder, p.haircut);
        }

        character.transform.parent = renderNode.transform;
        character.transform.localPosition = new Vector3(0.0f, p.characterOffsetY, 0.0f);

        Animation characterAnimation = character.GetComponent<Animation>();
        // Speed 0 at time 0 holds the first pose of "select" for the still photo.
        characterAnimation["select"].speed = 0;
        characterAnimation["select"].time = 0;
        characterAnimation.Play("select");
    }

    IEnumerator initCharacterAndAnimatePhoto(CharacterPhoto photo)
    {
        initCharacter(photo);
        // Waits one frame after building the model before giving the camera a new target.
        yield return new WaitForEndOfFrame();

        RenderTexture r_tex = getRenderTexture();
        renderCamera.targetTexture = r_tex;
        photo.photo.GetComponent<Renderer>().material.mainTexture = r_tex;
        // The camera stays enabled, so the photo keeps showing the character live while the
        // animation plays.
        renderCamera.enabled = true;
        yield return new WaitForEndOfFrame();

        Animation characterAnimation = character.GetComponent<Animation>();
        characterAnimation.Stop();
        characterAnimation["select"].time = 0;
        // Restarts "select" from the beginning at normal speed.
        characterAnimation["select"].speed = 1;
        characterAnimation.Play("select");

        // The sound plays only when a name is set.
        if (photo.selectSoundName != string.Empty)
        {
            SoundManager.SharedInstance.PlaySoundClip(photo.selectSoundName);
        }
    }

    public void animatePhoto(GameObject photo)
    {
        foreach (CharacterPhoto sr in characterPhotos)
        {
            // Photos are matched by their GameObject, and only the first match is animated.
            if (sr.gameObject == photo)
            {
                StartCoroutine(initCharacterAndAnimatePhoto(sr));
                break;
            }
        }
    }
}
