/*
 * Plays a slideshow of image frames, each with a run of text overlays, then starts the preloaded
 * scene. Start hides every frame and text, fades out the fader panel, and queues the frames and
 * particle settings. FramesLoop dequeues them in order into CurFrame and CurText, whose setters
 * fade the old element out and the new one in through the CrossFadeAlpha coroutine. Each text, or
 * a frame without texts, stays for frameDuration plus frameFadeDuration real seconds. OnScreenTap
 * restarts the loop, which skips ahead to the next queued text or frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CartoonImagesSwitcher : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particle;

    [SerializeField]
    private List<Frame> frames = new List<Frame>();
    [SerializeField]
    private float frameFadeDuration = 0.5f;
    [SerializeField]
    private float frameDuration = 3f;

    [Header("Particles properties:")]
    [SerializeField]
    private List<ScreenProps> props;

    [SerializeField]
    private UnityEngine.UI.Image FaderPanel;

    private Frame curFrame;
    private GameObject curText;
    private Coroutine curRoutine;

    private Queue<Frame> qFrames;
    private Queue<GameObject> qTexts;
    private Queue<ScreenProps> qProps;

    private ParticleSystem.MainModule main;
    private ParticleSystem.EmissionModule emission;
    private ParticleSystem.VelocityOverLifetimeModule velocity;
    private ParticleSystem.NoiseModule noise;

    /// <summary>
    /// A new frame zeroes maxParticles and takes the next queued ScreenProps. Props pair with
    /// frames by order: with 3 frames and 2 props, the third frame keeps maxParticles at 0.
    /// </summary>
    private Frame CurFrame
    {
        get => curFrame;
        set
        {
            if (curFrame != null)
            {
                FadeOutFrame();
            }
            curFrame = value;
            FadeInFrame();

            main.maxParticles = 0;
            if (qProps.Count > 0)
            {
                SetParticlesProps(qProps.Dequeue());
            }
        }
    }

    private GameObject CurText
    {
        get => curText;
        set
        {
            if (curText != null)
            {
                FadeOutText();
            }
            curText = value;
            FadeInText();
        }
    }

    private void FadeInText()
    {
        curText.SetActive(true);
        var cg = curText.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = curText.AddComponent<CanvasGroup>();
        }
        cg.alpha = 0;
        StartCoroutine(CrossFadeAlpha(cg, 1, frameFadeDuration / 2f));
    }

    /// <summary>
    /// With isInstant the duration is 0, which CrossFadeAlpha turns into a delta of 100 per second.
    /// That is a full alpha drop of 1 in a single 0.01 s step.
    /// </summary>
    private void FadeOutText(bool isInstant = false)
    {
        var duration = (isInstant) ? 0 : frameFadeDuration / 2f;
        var cg = curText.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = curText.AddComponent<CanvasGroup>();
        }
        // Hidden first: the fade shows it again and hides it once it has faded out.
        curText.SetActive(false);
        StartCoroutine(CrossFadeAlpha(cg, 0, duration, true));
    }

    private void FadeInFrame()
    {
        var cg = curFrame.image.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = curFrame.image.gameObject.AddComponent<CanvasGroup>();
        }
        // Starts from transparent so each frame fades in from nothing.
        cg.alpha = 0;
        StartCoroutine(CrossFadeAlpha(cg, 1, frameFadeDuration / 2f));
    }

    private void FadeOutFrame()
    {
        var cg = curFrame.image.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = curFrame.image.gameObject.AddComponent<CanvasGroup>();
        }
        StartCoroutine(CrossFadeAlpha(cg, 0, frameFadeDuration / 2f, true));
    }

    /// <summary>
    /// The fader panel fades over the full frameFadeDuration in scaled time, while the frames and
    /// texts use real time.
    /// </summary>
    private void FadeInAll()
    {
        FaderPanel.CrossFadeAlpha(0, frameFadeDuration, false);
    }

    private void Awake()
    {
        // These module handles are written later by CurFrame and SetParticlesProps, so particle
        // must be assigned before Awake.
        velocity = particle.velocityOverLifetime;
        emission = particle.emission;
        noise = particle.noise;
        main = particle.main;
    }

    private void Start()
    {
        // props must also be assigned, since a Queue built from a null list throws.
        if (frames != null)
        {
            foreach (var f in frames)
            {
                f.image.gameObject.SetActive(false);
                foreach (var text in f.texts)
                {
                    text.SetActive(false);
                }
            }
            FadeInAll();

            qFrames = new Queue<Frame>(frames);
            qProps = new Queue<ScreenProps>(props);
            curRoutine = StartCoroutine(FramesLoop());
        }
    }

    private void SetParticlesProps(ScreenProps property)
    {
        main.maxParticles = property.maxParticles;
        noise.enabled = property.isNoiseEnabled;
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(property.particleEmissionRate);
        // Each Vector2 holds the minimum (x) and maximum (y) of a random velocity range.
        velocity.x = new ParticleSystem.MinMaxCurve(property.xVelocity.x, property.xVelocity.y);
        velocity.y = new ParticleSystem.MinMaxCurve(property.yVelocity.x, property.yVelocity.y);
    }

    /// <summary>
    /// The loop restarts on the queues' current contents. Remaining texts of the current frame play
    /// first, and a fresh frame is taken only when none are left.
    /// </summary>
    public void OnScreenTap()
    {
        if (curRoutine != null)
        {
            StopCoroutine(curRoutine);
        }
        if (curText != null)
        {
            curText.SetActive(false);
        }
        curRoutine = StartCoroutine(FramesLoop());
    }

    /// <summary>
    /// With an empty frames list the loop never runs and the scene starts at once.
    /// </summary>
    private IEnumerator FramesLoop()
    {
        while (qFrames.Count > 0 || (qTexts != null && qTexts.Count > 0))
        {
            // A new frame is taken only after every text of the current one has been shown.
            if (qFrames.Count > 0 && (qTexts == null || qTexts.Count <= 0))
            {
                CurFrame = qFrames.Dequeue();
            }
            if (qTexts == null || qTexts.Count <= 0)
            {
                // A frame with no texts gives an empty queue, so the frame alone is shown for one
                // period.
                qTexts = new Queue<GameObject>(curFrame.texts);
            }
            if (qTexts.Count == 0)
            {
                yield return new WaitForSecondsRealtime(frameDuration + frameFadeDuration);
            }
            else
            {
                while (qTexts.Count > 0)
                {
                    CurText = qTexts.Dequeue();
                    yield return new WaitForSecondsRealtime(frameDuration + frameFadeDuration);
                }
            }
            if (curText != null)
            {
                // The last text is hidden at once, without a fade, before the next frame.
                curText.SetActive(false);
            }
        }
        LullAbySceneManager.StartPreloadedScene();
    }

    /// <summary>
    /// alphaDelta is the start minus the target divided by duration, applied every 0.01 real
    /// seconds. For example, fading 0 to 1 over 0.25 s gives -4, so alpha rises 0.04 per step for
    /// about 25 steps. The loop ends only when alpha roughly equals the target.
    /// </summary>
    IEnumerator CrossFadeAlpha(CanvasGroup cg, float alpha, float duration, bool disableGOafter = false)
    {
        float delay = 0.01f;
        float alphaDelta = (duration == 0) ? 100 : (cg.alpha - alpha) / duration;
        cg.gameObject.SetActive(true);
        while (!Mathf.Approximately(cg.alpha, alpha))
        {
            cg.alpha -= alphaDelta * delay;
            yield return new WaitForSecondsRealtime(delay);
        }
        if (disableGOafter)
        {
            cg.gameObject.SetActive(false);
        }
        yield return true;
    }

    private void OnDisable()
    {
        // Stopping every coroutine also halts FramesLoop; enabling the object again does not
        // resume it, so only OnScreenTap starts it anew.
        StopAllCoroutines();
    }

    [System.Serializable]
    private class ScreenProps
    {
        public Vector2 xVelocity;
        public Vector2 yVelocity;
        public int particleEmissionRate;
        public bool isNoiseEnabled;
        public int maxParticles;
    }

    [System.Serializable]
    private class Frame
    {
        public UnityEngine.UI.Image image;
        public List<GameObject> texts;
    }
}
