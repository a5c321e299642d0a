/*
 * Fades its CanvasGroup in once. Start finds or adds the group and sets alpha to 0. Update steps
 * alpha toward 1 until it is approximately reached, after which isFadeIn stops further steps.
 */
using UnityEngine;

public class InGameUIAnimation : MonoBehaviour {
    [SerializeField] private float fadeInDuration = 2f;
    private bool isFadeIn = false;
    [SerializeField] private CanvasGroup cg;

    private void Start()
    {
        if (cg == null)
            cg = this.gameObject.GetComponent<CanvasGroup>();
        if (cg == null)
            cg = this.gameObject.AddComponent<CanvasGroup>();

        cg.alpha = 0;
    }

    void OnEnable () {
        
    }

    void OnDisable() {
    }

    void Update()
    {
        if (!isFadeIn && cg != null)
        {
            CrossFadeAlpha(cg, 1, fadeInDuration, false);
        }
    }

    void CrossFadeAlpha(CanvasGroup cg,float alpha, float duration, bool disableGOafter = false)
    {
        // Speed is recomputed each frame from the remaining gap, so each step covers
        // deltaTime/duration of what is left. For example, alpha 0, duration 2 and deltaTime 0.5
        // give speed -0.5, and alpha becomes 0.25.
        var speed = (duration == 0) ? 100 : (cg.alpha - alpha) / duration;
        if(!Mathf.Approximately(cg.alpha, alpha))
        {
            cg.alpha -= speed * Time.deltaTime;
        }
        else
        {
            if(disableGOafter)
                cg.gameObject.SetActive(false);

            isFadeIn = true;
        }
    }

}
