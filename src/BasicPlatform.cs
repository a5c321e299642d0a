/*
 * Drives a platform's shake animation. Awake sets the animator's shaking bool to false, a collider
 * tagged as the player entering the trigger sets it true, and the player leaving sets it false
 * again. Reset also sets it false and is the shared body of both handlers, which ignore their
 * offset and new-start arguments.
 */
using UnityEngine;

public class BasicPlatform : MonoBehaviour
{
    private const string ANIMATION_IS_SHAKING_VARIABLE_NAME = "isShaking";

    #region Serialized Fields

    [SerializeField] private Animator animator;

    #endregion

    #region Monobehaviour

    private void Awake()
    {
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
        animator.SetBool(ANIMATION_IS_SHAKING_VARIABLE_NAME, false);
    }

    private void Unsubscribe()
    {

    }
    
    /// <summary>
    /// Only the player tag matters here; any other collider leaves the animation in its current
    /// state.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == GlobalParams.TAG_PLAYER)
        {
            animator.SetBool(ANIMATION_IS_SHAKING_VARIABLE_NAME, true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == GlobalParams.TAG_PLAYER)
        {
            animator.SetBool(ANIMATION_IS_SHAKING_VARIABLE_NAME, false);
        }
    }
    #endregion
}
