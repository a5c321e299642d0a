using UnityEngine;

/// <summary>
/// A collectable snowflake: counted into the level's total when it starts, added to the player's
/// snowflakes on touch, then hidden until the level is loaded again.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class Snowflake : MonoBehaviour
{
    private bool isCollected = false;

    // Start runs once per scene load, so each snowflake is counted once per level load.
    private void Start()
    {
        if (CollectableController.singleton != null) {
            CollectableController.singleton.AddTotal(1);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isCollected && collision.tag == GlobalParams.TAG_PLAYER) {
            isCollected = true;
            CollectableController.singleton.AddCurrency(1);
            gameObject.SetActive(false);
        }
    }
}
