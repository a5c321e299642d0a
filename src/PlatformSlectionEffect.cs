/*
 * Moves the particle system to the given position and plays it whenever any Platform raises the
 * static OnPlayEffect; unsubscribing on destroy drops the static event's reference.
 */
using UnityEngine;

public class PlatformSlectionEffect : MonoBehaviour {

    [SerializeField] private ParticleSystem particle;

    private void Awake() {
        Platform.OnPlayEffect += PlayEffect; 
    }

    public void PlayEffect(Vector3 newPosition) {

        this.particle.transform.position = newPosition;

        this.particle.Play();

    }

    private void OnDestroy() {

        Platform.OnPlayEffect -= PlayEffect;

    }
}
