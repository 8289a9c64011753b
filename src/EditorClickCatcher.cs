/*
 * Publishes a click event when its collider is clicked, but only if the pointer is not over a UI
 * element at that moment.
 */
using RibotFramework;
using UnityEngine;
using UnityEngine.EventSystems;

public class EditorClickCatcher : MonoBehaviour
{
    private void OnMouseUp()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
            this.Publish(new OnClickCatcherClicked());
    }
}
