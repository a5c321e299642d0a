/*
 * At startup, on screens narrower than 16:10, both cameras take the level camera's viewport cut to
 * 0.8 of the screen height and a blocker object is shown; wider screens keep their viewports.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AspectRatioController : MonoBehaviour
{

    [SerializeField]
    private Camera levelCamera;
    [SerializeField]
    private Camera platformCamera;
    [SerializeField]
    private GameObject blocker;

    void Awake()
    {
        blocker?.SetActive(false);
        if (levelCamera == null)
            levelCamera = GetComponent<Camera>();
        if (platformCamera == null)
        {
            var cams = GameObject.FindObjectsOfType<Camera>();
            // Every other camera overwrites the field in turn, so the last one found wins.
            foreach (var cam in cams)
            {
                if (cam != levelCamera)
                {
                    platformCamera = cam;
                }
            }
        }

        float curAspect = (float)Screen.width / Screen.height;

        // For example, 1024x768 gives 1.33 and is cut; 1920x1080 gives 1.78 and is not.
        if (curAspect < 1.6f)
        {
            Rect rect = new Rect(levelCamera.rect);
            rect.height = 0.8f;
            levelCamera.rect = rect;
            platformCamera.rect = rect;
            blocker?.SetActive(true);
        }
    }
}
