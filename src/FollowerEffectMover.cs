using System;
using UnityEngine;

/// <summary>
/// It's responsible for zafira following effect when Aby goes to slipery mode.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class FollowerEffectMover : MonoBehaviour
{
    /// <summary>
    /// Will be invoked when follower is shown. It's usually when player has just started slipery level.
    /// </summary>
    public static Action OnFollwerShow;

    [SerializeField]
    private Animation anim;

    private Vector3 startPosition;

    private void Start()
    {
        startPosition = anim.gameObject.transform.position;
        // Disabled until the player enters the trigger.
        anim.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            // Plays the clip forward from its start each time the player enters.
            anim.enabled = true;
            anim["FoillowerMove"].normalizedTime = 0;
            anim["FoillowerMove"].speed = 1;
            anim.Play();

            OnFollwerShow?.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            LullDebug.Debug("Aby left kill zone!");
            // Plays the same clip backward from its end, so the follower retreats along the path
            // it came.
            anim["FoillowerMove"].normalizedTime = 1;
            anim["FoillowerMove"].speed = -1;
            anim.Play();
        }
    }
}
