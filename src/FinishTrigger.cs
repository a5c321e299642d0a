/*
 * When a collider tagged as the player enters, the level manager finishes the level first, and
 * then listeners get the same animation flag; each new entry repeats both.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class FinishTrigger : MonoBehaviour {

    [SerializeField]
    private bool isBasicAnimationOn = true;

    public System.Action<bool> OnFinishReached;

    void OnTriggerEnter2D(Collider2D collision) {

        if (collision.tag == GlobalParams.TAG_PLAYER) {
            LevelManager.singleton.FinishLevel(isBasicAnimationOn);

            if(OnFinishReached != null) {
                OnFinishReached.Invoke(isBasicAnimationOn);
            }
        }
    }

}
