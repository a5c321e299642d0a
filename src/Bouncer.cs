/*
 * Pushes the player sideways on each trigger entry, alternating the direction through a static
 * flag shared by every Bouncer. Each push flips the flag, so successive hits from any bouncer
 * swing the player back and forth.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Bouncer : MonoBehaviour
{
    #region Static Fields

    /// <summary>
    /// Static, so the value outlives any single bouncer. BouncerPlatform sets it back to true when
    /// the player dies.
    /// </summary>
    public static bool isRightOriented = true;

    #endregion

    #region Fields

    private UnityStandardAssets._2D.PlatformerCharacter2D character;

    #endregion

    #region Monobehaviour

    private void OnCollisionEnter2D(Collision2D collision)
    {

    }

    private void Awake()
    {
        if (character == null)
        {
            // Each bouncer looks the character up for itself, so destroying one leaves the others
            // theirs.
            character = FindObjectOfType<UnityStandardAssets._2D.PlatformerCharacter2D>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == GlobalParams.TAG_PLAYER)
        {
            // With the flag false the step is 0.67; with it true the step is -0.75, and the flag
            // then flips for the next entry.
            if (!isRightOriented)
            {
                character.SimplyMove(0.67f);
            }
            else
            {
                character.SimplyMove(-0.75f);
            }

            isRightOriented = !isRightOriented;
        }
    }

    private void OnDestroy()
    {
        character = null;
    }
    #endregion
}
