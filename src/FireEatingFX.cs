/*
 * When the player enters this trigger, it grows the particle's size-over-lifetime multipliers for
 * about 0.15 s, then sets them back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireEatingFX : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particle;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            StartCoroutine(ChangeScaleOverTime(0.15f, 5));
        }
    }

    IEnumerator ChangeScaleOverTime(float time, float scale)
    {
        var sizeModule = particle.sizeOverLifetime;
        // With fixedDeltaTime 0.02 and time 0.15, each step adds about 0.133. About 8 steps run
        // before time drops below zero, raising each multiplier by roughly 1.
        float deltaScale = Time.fixedDeltaTime / time;
        while (time >= 0)
        {
            time -= Time.fixedDeltaTime;
            sizeModule.xMultiplier += deltaScale;
            sizeModule.yMultiplier += deltaScale;
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        sizeModule.xMultiplier = 1;
        sizeModule.yMultiplier = 1;
    }
}
