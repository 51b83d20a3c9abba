/*
 * Tracks the current photo page and handles choosing a character. A swipe moves the page by one
 * within the photo list, GoToClosestPage picks the photo nearest world x = 0, and a tap casts a
 * ray from the main camera to find the photo hit. Choosing stores the character and its high- or
 * low-poly haircut in the shared game state, then fades to the salon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paging and choosing for NewCharacterSelection, as CharacterSelection pages and chooses.
/// </summary>
public partial class NewCharacterSelection
{
    int selectedCompletionLevel = -1;
    bool isDragging;
    Vector2 startPosition;
    int currentPage = 0;
    bool nextScene;
    bool destroyMyself;

    public Canvas arrowCanvas;
    public Image leftArrow;
    public Image rightArrow;

    void GoToClosestPage()
    {
        // The search starts at a distance of 99, so a photo more than 99 units from x = 0 is never
        // picked. With no photos, the page becomes -1.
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
        // The distance is positive when the finger moved left, and that lowers the page. For
        // example, a start x of 0.5 and an end x of 0.3 give 0.2, which is past the 0.05
        // threshold, so the page goes down one.
        float distance = startPosition.x - fingerPos.x;
        float directionThreshold = 0.05f;

        if (distance > directionThreshold)
        {
            currentPage--;
        }
        else if (distance < -directionThreshold)
        {
            currentPage++;
        }

        // The page is clamped into the range 0 to photos.Count - 1.
        if (currentPage < 0)
        {
            currentPage = 0;
        }
        else if (currentPage > photos.Count - 1)
        {
            currentPage = photos.Count - 1;
        }
    }

    /// <summary>
    /// A tap on a photo chooses its character and haircut, centres it and loads the salon. Only
    /// the first choice counts.
    /// </summary>
    void DetectButtonPress(Vector2 fingerPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));
        RaycastHit hit;

        // A tap after a photo is already chosen, or one that hits no collider, is ignored.
        if (didSelectPhoto || !Physics.Raycast(ray, out hit)) return;

        for (int i = 0; i < photos.Count; i++)
        {
            GameObject photo = (GameObject)photos[i];
            // IsChildOf is also true for the photo's own transform, so a hit on the photo's box or
            // on any of its children counts.
            if (!hit.transform.IsChildOf(photo.transform)) continue;

            CharacterPhoto cp = photo.GetComponent<CharacterPhoto>();
            didSelectPhoto = true;
            currentPage = i;
            SharedGameState.Instance.setCharacterName(cp.model);
            // The low-poly haircut is used whenever the shared state asks for low-poly characters.
            if (SharedGameState.Instance.shouldUseLowPolyCharacters())
                SharedGameState.Instance.currentHaircut = cp.haircutLow;
            else
                SharedGameState.Instance.currentHaircut = cp.haircut;
            // nextScene is set before the fade to the salon starts.
            nextScene = true;
            AutoFade.LoadLevel("Salon");
            return;
        }
    }
}
