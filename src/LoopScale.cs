using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pulses the object's scale back and forth between two multiples of its starting scale, forever.
/// It uses real time, so it keeps running when the time scale is zero.
/// </summary>
public class LoopScale : MonoBehaviour {

    [SerializeField] private Vector3 baseScaleCoef = Vector3.one;
    [SerializeField] private Vector3 targetScaleCoef = new Vector3(1.3f, 1.3f, 1.3f);
    [SerializeField] private float loopTime = 2;

    private Vector3 startScale, endScale;

    void Start () {

        this.startScale = Vector3.Scale( transform.localScale,baseScaleCoef);
        this.endScale = Vector3.Scale(transform.localScale, targetScaleCoef);
        StartCoroutine(LoopScaleRoutine());
    }

    private void OnDisable() {
        this.StopAllCoroutines();
    }

    private IEnumerator LoopScaleRoutine() {
        float delta = Time.unscaledDeltaTime;
        float curDuration = loopTime;
        while (true) {

            while (curDuration >= 0) {
                delta = Time.unscaledDeltaTime;
                this.transform.localScale = Vector3.Lerp(startScale, endScale, 1 - curDuration / loopTime);
                // The countdown drops at twice real time, so each half lasts loopTime / 2 seconds:
                // a loopTime of 2 grows for 1 s and shrinks for 1 s.
                curDuration -= delta * 2;
                yield return new WaitForSecondsRealtime(delta);
            }
            curDuration = loopTime;

            // Swapping the ends makes the next pass run in the reverse direction.
            SwapScales();
            yield return null;

        }
    }

    private void SwapScales() {
        Vector3 tmp = this.startScale;
        this.startScale = this.endScale;
        this.endScale = tmp;
    }
}
