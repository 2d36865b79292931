/*
 * Exposes a UI element's pointer state through the Pressed flag, and calls optional callbacks on
 * pointer down and pointer up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButtonEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
    public bool Pressed = false;

    public System.Action OnPressDown;
    public System.Action OnPressUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        Pressed = true;

        if (OnPressDown != null)
            OnPressDown();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering sets Pressed even with no button held, and leaving clears it, so dragging off
        // and back on toggles the flag.
        Pressed = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Pressed = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Pressed = false;

        if (OnPressUp != null)
            OnPressUp();
    }

    public void Update()
    {
    }
}
