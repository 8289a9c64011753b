/*
 * Touch joystick whose background appears where the pointer goes down, hides on release, and is
 * dragged along once the handle is pushed past a threshold. Start hides the background after the
 * base setup, and each input update moves the background before the base Joystick handles the
 * input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicJoystick : Joystick
{
    [SerializeField] private float moveThreshold = 1;

    /// <summary>
    /// Only non-negative thresholds are stored; a negative value is turned into its absolute value.
    /// </summary>
    public float MoveThreshold { get { return moveThreshold; } set { moveThreshold = Mathf.Abs(value); } }

    protected override void Start()
    {
        // Sends the Inspector value back through the property so a negative serialized threshold
        // becomes positive before use.
        MoveThreshold = moveThreshold;
        base.Start();
        background.gameObject.SetActive(false);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        background.anchoredPosition = ScreenPointToAnchoredPosition(eventData.position);
        background.gameObject.SetActive(true);
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        background.gameObject.SetActive(false);
        base.OnPointerUp(eventData);
    }

    protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > moveThreshold)
        {
            // Moves the background by the excess past the threshold. With threshold 1, magnitude
            // 1.5, normalised (1,0) and radius (100,100), it shifts (50,0), keeping the base
            // within reach of the pointer.
            Vector2 difference = normalised * (magnitude - moveThreshold) * radius;
            background.anchoredPosition += difference;
        }
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
