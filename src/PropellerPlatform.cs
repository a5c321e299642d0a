/*
 * Holds the player up in a propeller zone, acting only on the player tag and on the character
 * found in Awake. Entering resets the velocity with false as the argument, and each physics step
 * inside adds an upward force of deacceleration with true. Leaving calls ExitFalLZone.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PropellerPlatform : MonoBehaviour
{
    #region Serialized Fields

    /// <summary>
    /// Force passed to AddUpForce on every physics step while the player is inside; 5 by default.
    /// </summary>
    [SerializeField] private float deacceleration = 5f;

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

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            character.ResetVelocity(false);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            character.AddUpForce(deacceleration, true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            character.ExitFalLZone();
        }
    }

    private void OnDestroy()
    {
        character = null;
    }
    #endregion
}
