/*
 * Enlarges the button by 10% while it is pressed and restores its scale on release or when it is
 * disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonScaleFx : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region Fields

    Vector3 originalScale;

    #endregion

    #region Unity

    void Start()
    {
        ResetScale();
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so Start restores this same captured scale.
        originalScale = transform.localScale;
    }

    void OnDisable()
    {
        ResetScale();
    }

    #endregion

    #region Public Methods

    //IPointerDownHandler implementation
    public void OnPointerDown(PointerEventData eventData)
    {
        // Multiplies the current scale, so (1,1,1) becomes (1.1,1.1,1.1).
        transform.localScale *= 1.1f;
    }

    //IPointerUpHandler implementation
    public void OnPointerUp(PointerEventData eventData)
    {
        ResetScale();
    }

    #endregion

    #region Private Methods

    void ResetScale()
    {
        transform.localScale = originalScale;
    }

    #endregion
}
