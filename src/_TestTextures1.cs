/*
 * Runs one comic-style transition into the play scene. A single persistent instance waits for
 * LullAbySceneManager to report the play scene loaded. It then shows the comic canvases, fades
 * each to transparent over transitionDuration and turns on the camera's ripple effect. Update
 * counts the same duration down, then calls LevelManager.SetReady and destroys the object. Loading
 * the main menu, level menu or loader scene destroys it at once, and OnDestroy leaves every canvas
 * at alpha 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class _TestTextures1 : MonoBehaviour
{
    private Texture2D snapshot;

    [SerializeField]
    private float transitionDuration = 1f;
    [SerializeField]
    private List<RectTransform> comicCanvas = null;
    public static _TestTextures1 singleton;
    [SerializeField]
    private Camera camera = null;
    private GameObject cameraGO;

    private Sprite tempSprite;
    private bool isActivated;

    private void Awake()
    {
        // Time.deltaTime is scaled by timeScale, so the fade and countdown only advance while it
        // is above zero.
        Time.timeScale = 1f;
        if (singleton == null)
            singleton = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        cameraGO = camera.gameObject;
        cameraGO.GetComponent<RippleEffect>().enabled = false;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        LullAbySceneManager.OnPlaySceneLoaded += PlaySceneLoadHandler;
        LullAbySceneManager.OnSceneLoaded += SceneLoadHandler;
    }

    private void SceneLoadHandler(Scene scene)
    {
        // Names are matched by substring, so any scene whose name contains one of these is enough.
        if (scene.name.Contains(GlobalParams.SCENE_MAIN_MENU) || scene.name.Contains(GlobalParams.SCENE_LEVELS_MENU)||scene.name.Contains(GlobalParams.SCENE_LOADER))
        { Destroy(gameObject); StopAllCoroutines(); }
        
    }

    private void PlaySceneLoadHandler(string levelName)
    {
        isActivated = true;
        DisableUnnecessaryObjects();
        CrossFadeCanvas(comicCanvas, transitionDuration);
        cameraGO.GetComponent<RippleEffect>().enabled = true;
        cameraGO.SetActive(true);
    }

    private void CrossFadeCanvas(List<RectTransform> comicCanvas, float duration)
    {
        CanvasGroup cg;
        foreach (RectTransform rCanvas in comicCanvas)
        {
            cg = rCanvas.GetComponent<CanvasGroup>();

            if (cg == null)
            {
                cg = rCanvas.gameObject.AddComponent<CanvasGroup>();
            }

            StartCoroutine(FadeTo(cg,0, duration));
        }
    }

    IEnumerator FadeTo(CanvasGroup cg,float aValue, float aTime)
    {
                float alpha = cg.alpha;
        // t rises by deltaTime/aTime per frame, so with aTime 1 at 60 frames per second the fade
        // takes about 60 frames. The loop ends before t reaches 1, and OnDestroy later sets alpha
        // to exactly 0.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            cg.alpha = Mathf.Lerp(alpha, aValue, t);
            yield return null;
        }
    }

    private void DisableUnnecessaryObjects()
    {
        foreach (RectTransform rCanvas in comicCanvas)
        {
            rCanvas.gameObject.SetActive(true);
        }
      
        camera.GetComponent<AudioListener>().enabled = false;
    }
    private void OnDisable()
    {
        LullAbySceneManager.OnPlaySceneLoaded -= PlaySceneLoadHandler;
        LullAbySceneManager.OnSceneLoaded -= SceneLoadHandler;
    }
    private void OnDestroy()
    {
        CanvasGroup cg;

        foreach (RectTransform rCanvas in comicCanvas)
        {
            cg = rCanvas.GetComponent<CanvasGroup>();
            isActivated = false;
            if (cg != null)
            {
                cg.alpha = 0;
            }
        }

        StopAllCoroutines();
        singleton = null;
    }

    private void Update()
    {
        // transitionDuration is also the countdown; the fade read its value before it starts
        // dropping. A value of 0 or less destroys the object on its first Update, even without a
        // play scene load.
        if (isActivated == true && transitionDuration > 0)
            transitionDuration -= Time.deltaTime;
        else if (transitionDuration<=0)
        {
            isActivated = false;
            singleton = null;
            if (LevelManager.singleton != null)
                LevelManager.singleton.SetReady();
            Destroy(gameObject);
        }
    }
}
