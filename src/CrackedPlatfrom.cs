/*
 * Shakes a cracked platform shortly after the player lands on it. An entry by the player at or
 * above the platform's pivot schedules StartShake after shakeDelay seconds, and StartShake turns
 * the animator's shaking bool on. LevelManager's new-start and offset events both lead to Reset,
 * which turns the bool off. Start subscribes to those events and OnDisable unsubscribes.
 */
using UnityEngine;

public class CrackedPlatfrom : MonoBehaviour
{
    private const string ANIMATION_IS_SHAKING_VARIABLE_NAME = "isShaking";

    #region Serialized Fields

    [SerializeField] private float shakeDelay = 0.1f;
    [SerializeField] private Animator animator;
    [SerializeField] private Transform animatedTransform;

    #endregion
 
    #region Fields

    private Vector3 startPosition;
    private Quaternion startRotation;

    #endregion

    #region Monobehaviour

    private void Awake()
    {
        startPosition = animatedTransform.localPosition;
        startRotation = animatedTransform.localRotation;
        animator.SetBool(ANIMATION_IS_SHAKING_VARIABLE_NAME, false);
    }

    void Start()
    {
        Subscribe();
    }

    private void OnDisable()
    {
        Unsubscribe();
    }

    #endregion
    
    #region Methods

    private void Subscribe()
    {
        LevelManager.singleton.OnNewStartSet += OnNewStartSetHandler;
        LevelManager.singleton.OnAddOffsetToAllObjects += OnAddOffsetToAllObjectsHandler;
    }

    private void OnAddOffsetToAllObjectsHandler(float offset)
    {
        Reset();
    }

    private void OnNewStartSetHandler(Vector3 newStart, int height)
    {
        Reset();
    }

    private void Reset()
    {
        // A shake still pending from a landing before the reset is dropped too.
        CancelInvoke("StartShake");
        animator.SetBool(ANIMATION_IS_SHAKING_VARIABLE_NAME, false);
    }

    private void Unsubscribe()
    {
        if (LevelManager.singleton != null)
        {
            LevelManager.singleton.OnNewStartSet -= OnNewStartSetHandler;
            LevelManager.singleton.OnAddOffsetToAllObjects -= OnAddOffsetToAllObjectsHandler;
        }
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The height test admits landings only: with the platform at y 1.5, a player at 2.0
        // schedules a shake, but one rising through at 1.0 does not.
        if (other.tag == GlobalParams.TAG_PLAYER && other.transform.position.y >= gameObject.transform.position.y)
        {
            // Each qualifying entry schedules another call, but they all only set the same bool to
            // true.
            Invoke("StartShake", shakeDelay);
        }
    }

    private void StartShake()
    {
        animator.SetBool(ANIMATION_IS_SHAKING_VARIABLE_NAME, true);
    }
    #endregion
    
}
