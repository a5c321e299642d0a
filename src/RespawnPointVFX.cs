/*
 * Turns on the animator's activation bool when the player enters the trigger; nothing here turns
 * it off.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class RespawnPointVFX : MonoBehaviour
{
    [SerializeField] private Animator animatior;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            animatior.SetBool("isActivated", true);
        }
    }
}
