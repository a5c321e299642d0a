/*
 * When a platform enters this trigger, resets it to selectable, stopped and unblocked, and returns
 * it to the back of the PlatformSet queue for its stored height.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PlatformReuser : MonoBehaviour {

    private PlatformSet platformSet;

    void Start () {
        platformSet = LevelManager.singleton.platformSet;
    }
	
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag == GlobalParams.TAG_PLATFORMS) {
            var platform = collision.GetComponent<Platform>();
            if (platform == null) {
                return;
            }
            platform.IsSelectable = true;
            platform.isMoving = false;
            platform.SetState(false);
            platformSet.AddOneElementToList(collision.gameObject, platform.height);
        }
    }

}
