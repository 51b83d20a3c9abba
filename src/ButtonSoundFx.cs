/*
 * Plays one sound when a pointer presses this element and another when it releases it. Each clip
 * path is passed unchanged to the SoundManager shared instance, so each field should name a clip
 * it can play.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSoundFx : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region Public Fields

    public string TouchUpClipPath;
    public string TouchDownClipPath;

    #endregion

    #region Public Methods

    //IPointerDownHandler implementation
    public void OnPointerDown(PointerEventData eventData)
    {
        SoundManager.SharedInstance.PlaySoundClip(TouchDownClipPath);
    }

    //IPointerUpHandler implementation
    public void OnPointerUp(PointerEventData eventData)
    {
        SoundManager.SharedInstance.PlaySoundClip(TouchUpClipPath);
    }

    #endregion
}
