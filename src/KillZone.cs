/*
 * When the player's collider enters this trigger, raises the static OnKilled event and then tells
 * LevelManager the player died, passing whether this zone counts as an obstacle.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider2D))]
public class KillZone : MonoBehaviour
{

    [SerializeField] private bool isObstacle = true;
    public static Action<bool> OnKilled;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == GlobalParams.TAG_PLAYER)
        {
            if (OnKilled != null)
            {
                OnKilled(isObstacle);
            }
            LevelManager.singleton.PlayerDie(isObstacle);
        }
    }

}
