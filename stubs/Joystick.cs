// Replacement of the Joystick Pack's base class Joystick (the game's FixedJoystick, FloatingJoystick
// and DynamicJoystick derive from it): written from its callers, not the pack's code. The stick's
// value is where the pointer is held relative to the background's centre, in background radii,
// capped at length 1; positions are in screen pixels relative to the joystick object.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] protected RectTransform background;
    private Vector2 input = Vector2.zero;

    public float Horizontal => input.x;
    public float Vertical => input.y;

    protected virtual void Start() { }

    public virtual void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = background.sizeDelta / 2;
        input = (ScreenPointToAnchoredPosition(eventData.position) - background.anchoredPosition) / radius;
        HandleInput(input.magnitude, input.normalized, radius, null);
    }

    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > 1)
            input = normalised;
    }

    public virtual void OnPointerUp(PointerEventData eventData) => input = Vector2.zero;

    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition) => screenPosition - (Vector2)transform.position;
}
