using UnityEngine;

public class FlaskEyeAnimation : MonoBehaviour
{
    [SerializeField]
    private float EyeRadius = 1f;
    [SerializeField]
    private Transform Pupil;
    /// <summary>
    /// Set in the inspector, or found by its tag at Start; each eye keeps its own.
    /// </summary>
    [SerializeField]
    private GameObject player;
    [SerializeField]
    private Transform Eyeball;
    // Start is called before the first frame update
    void Start()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag(GlobalParams.TAG_PLAYER);
        }
    }

    private void OnDestroy()
    {
        // Destroying an eye clears only its own reference.
        if(player != null)
        {
            player = null;
        }
    }

    void FixedUpdate()
    {
        Vector3 d = player.transform.position - Eyeball.position;
        if (d.magnitude > EyeRadius)
        {
            // Clamps the pupil inside the eye, e.g. radius 1 keeps it at most 1 unit from the
            // eyeball centre.
            d = d.normalized * EyeRadius;
        }
        Pupil.position = Eyeball.position + d;
    }
}
