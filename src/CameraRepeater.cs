/*
 * Each frame, copies the target camera's position, rotation, projection mode and orthographic size
 * onto the Camera on this same object.
 */
using UnityEngine;

public class CameraRepeater : MonoBehaviour
{
    private Camera currentCamera = null;
    [SerializeField] private Camera targetCamera;
    
    Camera CurrentCamera
    {
        get
        {
            // The sibling Camera is looked up on first use and cached, so Update does not call
            // GetComponent every frame.
            if(currentCamera == null)
                currentCamera = GetComponent<Camera>();

            return currentCamera;
        }
    }

    private void Update()
    {
        CurrentCamera.transform.position = targetCamera.transform.position;
        CurrentCamera.orthographicSize = targetCamera.orthographicSize;
        CurrentCamera.orthographic = targetCamera.orthographic;
        CurrentCamera.transform.rotation = targetCamera.transform.rotation;
    }
}
