/*
 * After each random interval between minTime and maxTime, starts the ghost's fluctuation animation
 * unless layer 0 is already playing it, then reschedules itself.
 */
using UnityEngine;

public class Ghost : MonoBehaviour
{
    [SerializeField]
    private Animator ghostAnimator;
    [SerializeField]
    private float minTime = 10f;
    [SerializeField]
    private float maxTime = 25f;
    private float interval;
    private string startAnimatonVar = "StartFluctuation";
     // Start is called before the first frame update
    void Start()
    {
        // Ghosts started within the same second of unscaled time get the same seed, and so the
        // same first delay.
        Random.InitState((int)Time.unscaledTime);
        this.interval = Random.Range(minTime, maxTime);
        Invoke(nameof(Animate), interval);
    }

    void Animate()
    {
        if(!this.ghostAnimator.GetCurrentAnimatorStateInfo(0).IsName("Fluctuate"))
        this.ghostAnimator.SetTrigger(startAnimatonVar);
        interval = Random.Range(minTime, maxTime);
        Invoke(nameof(Animate), interval);
    }
}
