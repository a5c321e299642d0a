/*
 * Changes how the player moves while standing on the platform right of its pivot. On entry, glue
 * is switched off and the current velocity is recorded. On every physics step inside the trigger,
 * either slip or glue is set according to isSlippery, and the speed is pushed to `speed`. On exit,
 * the recorded speed is restored and the state is cleared a few frames later. Once the player
 * leaves far enough to the right, isLeft makes all three handlers do nothing until a player
 * respawn clears it.
 */
using UnityEngine;

public class IcePlatfroms : MonoBehaviour
{

    #region Serialized Fields
    [SerializeField] private float speed = 5f;
    [SerializeField] private bool isSlippery = true;
    #endregion

    #region Fields

    /// <summary>
    /// True after the player has passed the platform; it turns off every trigger handler until
    /// OnRespawnHandler clears it.
    /// </summary>
    private bool isLeft;

    /// <summary>
    /// How far right of the pivot an exit must be to count as passing: 0.5 units.
    /// </summary>
    private float xDelta = 0.5f;
    #endregion

    #region Fields
    private UnityStandardAssets._2D.PlatformerCharacter2D character;
    #endregion


    #region Monobehaviour

    private void Awake()
    {
        if (character == null)
        {
            character = FindObjectOfType<UnityStandardAssets._2D.PlatformerCharacter2D>();
        }
    }

    /// <summary>
    /// Velocity at entry, restored on exit. If an exit arrives without a qualifying entry, the
    /// value from an earlier entry, or 0, is restored.
    /// </summary>
    private float startSpeed;

    void Start()
    {
        LevelManager.singleton.OnPlayerRespawn += OnRespawnHandler;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isLeft)
        {
            if (collision.tag == GlobalParams.TAG_PLAYER 
			    && collision.transform.position.y >= transform.position.y
			    && collision.transform.position.x >= transform.position.x)
            {
                character.SetGlueState(false);
                startSpeed = character.Velocity;
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!isLeft)
        {
            // Same position test as on entry, checked again every step so the effect stops while
            // the player is left of or below the pivot.
            if (collision.tag == GlobalParams.TAG_PLAYER 
			    && collision.transform.position.y >= transform.position.y
			    && collision.transform.position.x >= transform.position.x)
            {
                if (isSlippery)
                {
                    character.SetSlipState(true);
                }
                else
                {
                    character.SetGlueState(true);
                }
                
                character.SpeedUpCharacter(speed);
            }    
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!isLeft)
        {
            // Any exit right of the pivot, where the stay took effect, releases the state and the
            // speed; only one past pivot + xDelta (0.5) disarms the surface. Leaving backwards or
            // near the left edge keeps the effect armed.
            if (collision.tag == GlobalParams.TAG_PLAYER && collision.transform.position.x >= transform.position.x)
            {
                if (isSlippery)
                {
                    // 3 * Time.deltaTime covers about three frames at the current frame time, for
                    // example 0.05 s at 60 fps.
                    Invoker.InvokeDelayed(delegate{ character.SetSlipState(false); }, 3 * Time.deltaTime);
                }
                else
                {
                    Invoker.InvokeDelayed(delegate{ character.SetGlueState(false); }, 3 * Time.deltaTime);
                }
                
                character.SpeedUpCharacter(startSpeed);
                isLeft = collision.transform.position.x >= transform.position.x + xDelta;
            }
        }
    }

    private void OnDestroy()
    {
        character = null;

        if (LevelManager.singleton != null)
        {
            LevelManager.singleton.OnPlayerRespawn -= OnRespawnHandler;
        }
    }

    private void OnRespawnHandler()
    {
        isLeft = false;
    }

    #endregion
}
