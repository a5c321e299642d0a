/*
 * Fires the Animator's Start trigger once after a delay. With random start on, the delay is a
 * value in [0, 1) seeded from the object's whole-number x, so it repeats between runs and is the
 * same for objects that share that x.
 */
using UnityEngine;

public class BallonAnimationStarter : MonoBehaviour
{
    [SerializeField]
    private float startDelay = 3f;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private bool isRandomStart = false;
    // Start is called before the first frame update
    void Start()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if (isRandomStart)
        {
            Random.InitState((int)transform.position.x);
            startDelay = Random.Range(0f, 1f);
        }

        Invoke(nameof(StartAnimation), startDelay);
    }

    void StartAnimation()
    {
        anim.SetTrigger("Start");
    }
}
