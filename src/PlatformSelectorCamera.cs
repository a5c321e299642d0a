/*
 * Places the platform camera at the element placer's placement position plus an offset. If a
 * platform's right end would then fall past the right edge of the screen, the camera shifts right
 * by that overflow.
 */
using UnityEngine;

public class PlatformSelectorCamera : MonoBehaviour
{
    [SerializeField]
    private Vector3 offset = new Vector3(-7,3,-1);

    [SerializeField]
    private float platformWidth = 3f;

    [SerializeField]
    private Vector3 newPosition;
    [SerializeField]
    private Camera platfCam;
    // Start is called before the first frame update
    void Start()
    {
        if(platfCam == null)
        platfCam = GetComponent<Camera>();

        newPosition = FindObjectOfType<ElementSetPlacerUI>().placementPosition;
        transform.position = newPosition + offset;
        CheckSizeBounds();
    }

    private void CheckSizeBounds() {
        var rightScreenBound = platfCam.WorldToScreenPoint(this.newPosition + new Vector3(this.platformWidth, 0, 0)).x;
        var overflow =  rightScreenBound- Screen.width; 
        if (overflow > 0) {
            // Overflow is in pixels: a right end at 1100 on a 1000-pixel screen moves the camera
            // to the world point 100 pixels to the right of it.
            this.platfCam.transform.position = platfCam.ScreenToWorldPoint(platfCam.WorldToScreenPoint(this.platfCam.transform.position) + new Vector3(overflow, 0));
        }
        
    }
}
