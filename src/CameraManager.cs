/*
 * Makes the scene camera available through the RibotController registry while this object exists,
 * registering it in Awake and removing it on destroy. CameraInfos groups a position and an
 * orthographic-style size into one value.
 */
using RibotFramework;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public struct CameraInfos
    {
        public float posX, posY, size;

        public CameraInfos(float posX, float posY, float size)
        {
            this.posX = posX;
            this.posY = posY;
            this.size = size;
        }
    }

    void Awake()
    {
        RibotController.Instance.Registry.Register(GetComponent<Camera>());
    }

    void OnDestroy()
    {
        RibotController.Instance.Registry.Remove<Camera>();
    }
}
