/*
 * Teleports the player. An entry at or above and right of the pivot arms the platform. Leaving
 * while armed raises OnTeleportEntered, hides the player and schedules Teleport for 0.5 s later.
 * Teleport raises OnTeleported, shows the player, resets its velocity, adds afterTeleportForce
 * upward, moves the body to destination and disarms. Without a destination the object destroys
 * itself in Awake.
 */
using System;
using UnityEngine;

public class TeleportPlatform : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private float afterTeleportForce = 0.1f;
    [SerializeField] private Transform destination;

    #endregion

    #region Fields

    private UnityStandardAssets._2D.PlatformerCharacter2D character;
    private bool isActivated;
    public Action OnTeleported;
    public Action OnTeleportEntered;
    #endregion

    #region Monobehaviour

    private void Awake()
    {
        if (destination == null)
        {
            LullDebug.Debug("TeleportPlatform: desitnation is not specified; self destruct");
            Destroy(gameObject);
        }

        if (character == null)
        {
            character = FindObjectOfType<UnityStandardAssets._2D.PlatformerCharacter2D>();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER &&
		    collision.transform.position.y >= transform.position.y 
		    && collision.transform.position.x >= transform.position.x)
        {
            isActivated = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER && isActivated)
        {
            if (OnTeleportEntered != null)
            {
                OnTeleportEntered();
            }
            character.gameObject.SetActive(false);
            Invoke("Teleport", 0.5f);
        }
    }
    
    private void Teleport()
    {
        // Guards against a second scheduled call, since each armed exit within the delay schedules
        // another one.
        if (isActivated)
        {
            if (OnTeleported != null)
            {
                OnTeleported();
            }
            character.gameObject.SetActive(true);
            character.ResetVelocity(true);
            character.AddVerticalVelocity(afterTeleportForce);
            // Rigidbody2D.MovePosition takes effect during the next physics step, after the
            // velocity changes above.
            character.gameObject.GetComponent<Rigidbody2D>().MovePosition(destination.position);

            isActivated = false;
        }
    }

    private void OnDestroy()
    {
        character = null;
    }
    #endregion
}
