/*
 * After a random wait, a hidden picture starts off-screen to the right and flies left. It shrinks
 * from triple size to nothing and drifts toward the player's height, then hides and waits a new
 * random interval. Start sets up the references and the first wait. FixedUpdate counts the wait
 * down, records the starting gap to the player on the first flying step, and resets once the
 * picture passes the player.
 */
using UnityEngine;

public class FirstPlannRandomFlyer : MonoBehaviour
{
    [SerializeField]
    private float minTime = 10f;
    [SerializeField]
    private float maxTime = 25f;
    [SerializeField]
    private float speed = 25f;
    [SerializeField]
    private SpriteRenderer picture;
    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private Transform aby;
    private Transform picTrans;
    private float showInterval;
    private float width;
    private float distnaceX = -1f, distnaceY = -1f;
    Vector3 startPos;
    // Start is called before the first frame update
    void Start()
    {
        picTrans = picture.transform;
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find(GlobalParams.CAMERA_MAIN_NAME).GetComponent<Camera>();
        }
        if (aby == null)
        {
            aby = GameObject.Find(GlobalParams.NAME_PLAYER).transform;
        }

        // Seeding from whole seconds of game time makes instances started in the same second draw
        // the same interval.
        Random.InitState((int)Time.time);
        showInterval = Random.Range(minTime, maxTime);

        if (mainCamera == null)
        {
            mainCamera = GameObject.Find(GlobalParams.CAMERA_MAIN_NAME).GetComponent<Camera>();
        }

        width = picture.bounds.size.x;

        SetHiddenPosition();

    }

    void SetHiddenPosition()
    {
        if (picTrans == null || picture == null)
        {
            return;
        }
        // Random.Range with ints excludes the upper bound, so y is one screen height below the
        // bottom edge, at the bottom edge, or at the top edge; x lies past the right edge.
        picTrans.position = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width + width * Screen.dpi, Screen.height * Random.Range(-1, 2), 0));
        picTrans.position = new Vector3(picTrans.position.x, picTrans.position.y, 0f);
        picTrans.localScale = Vector3.one;
        picture.enabled = false;
    }

    void FixedUpdate()
    {
        if (showInterval <= 0)
        {
            // A distnaceX of -1 marks that the starting gap still has to be measured for this
            // flight.
            if (distnaceX <= 0)
            {
                distnaceX = picTrans.position.x - aby.position.x;
                distnaceY = picTrans.position.y - aby.position.y;
                startPos = new Vector3(picTrans.position.x, picTrans.position.y);

            }
            if (picTrans == null || aby == null)
            {
                return;
            }
            if (picTrans.position.x >= aby.position.x)
            {
                // Progress runs from 0 at the start to 1 at the player's x: with a start gap of 10
                // and 5 left, t is 0.5 and the scale is 1.5.
                float t = 1 - (picTrans.position.x - aby.position.x) / distnaceX;
                picture.enabled = true;

                picTrans.position = new Vector3(picTrans.position.x, Mathf.Lerp(startPos.y, aby.position.y, t) + 0.5f, 0f);
                picTrans.position -= new Vector3(speed * Time.fixedDeltaTime, 0, 0);
                picTrans.localScale = new Vector3(Mathf.Lerp(3, 0, t), Mathf.Lerp(3, 0, t), 1);

            }
            else
            {

                showInterval = Random.Range(minTime, maxTime);
                SetHiddenPosition();
                distnaceX = -1;
                distnaceY = -1;

            }
        }
        else
        {
            showInterval -= Time.fixedDeltaTime;
        }

    }
}
