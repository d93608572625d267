/*
 * Handles camera input: left-drag pans, the right button restores the starting position, Escape
 * loads Main, and the scroll wheel zooms.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraControls : MonoBehaviour
{
    Vector3 ResetCamera;
    Vector3 Origin;
    Vector3 Difference;
    bool Drag = false;

    // Start is called before the first frame update
    void Start()
    {
        ResetCamera = Camera.main.transform.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        
        if (Input.GetMouseButton(0))
        {
            // Origin is the cursor's world point at the moment of the press; setting the camera to
            // Origin minus the cursor's offset from the camera keeps that point under the cursor
            // while dragging.
            Difference = (Camera.main.ScreenToWorldPoint(Input.mousePosition)) - Camera.main.transform.position;
            if (!Drag)
            {
                Drag = true; 
                Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }
        else { Drag = false; }
        if (Drag)
        {
            Camera.main.transform.position = Origin - Difference;
        }

        if (Input.GetMouseButton(1))
        {
            Camera.main.transform.position = ResetCamera;
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            SceneManager.LoadScene("Main");
        }
        // Scrolling up shrinks the orthographic size, which zooms in, and the size is clamped
        // between 5 and 55.
        Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize - Input.mouseScrollDelta.y, minZoom, maxZoom);
    }

    private float minZoom = 5, maxZoom = 55;
}
