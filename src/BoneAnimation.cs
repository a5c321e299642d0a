/*
 * Drives a DragonBones armature's animation from animator-style parameters. SetBool and SetFloat
 * store a named flag or the vertical speed, then call UpdateState. UpdateState compares the stored
 * values with the last played animation name and fades in Run, Jump, Fall, Slip, Glue or Idle.
 * Each check is separate, so one call can start more than one fade. OnJumped, OnLanded and
 * OnSlipped fire together with the Jump, Run and Slip fades.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(DragonBones.UnityArmatureComponent))]
public class BoneAnimation : MonoBehaviour
{
    private bool ground;
    private bool slip;
    private bool glue;
    private float vSpeed;
    private DragonBones.Animation dragonAnimation;

    private bool isIdle;
    private bool isForceFall;

    public System.Action OnJumped;
    public System.Action OnLanded;
    public System.Action OnSlipped;

    private void Start()
    {
        // Until this cache is filled, UpdateState returns at once, so parameters set earlier are
        // stored but act only on the next Set call.
        dragonAnimation = GetComponent<DragonBones.UnityArmatureComponent>().armature.animation;
    }

    /// <summary>
    /// An unknown name changes nothing, yet still causes a state check; "Fall" sets the forced-fall
    /// flag.
    /// </summary>
    public void SetBool(string variableName, bool value)
    {
        switch (variableName)
        {
            case "Ground":
                ground = value;
                break;
            case "Slip":
                slip = value;
                break;
            case "Glue":
                glue = value;
                break;
            case "isIdle":
                isIdle = value;
                break;
            case "Fall":
                isForceFall = value;
                break;
            default:
                break;
        }
        UpdateState();
    }
    public void SetFloat(string variableName, float value)
    {
        switch (variableName)
        {
            case "vSpeed":
                vSpeed = value;
                break;
            default:
                break;
        }
        UpdateState();
    }

    /// <summary>
    /// Every fade uses SameLayerAndGroup fade-out mode, so the new animation replaces whatever
    /// plays on that layer and group.
    /// </summary>
    private void UpdateState()
    {
        if (dragonAnimation == null)
        {
            return;
        }
        // Leaving the ground while running and already dropping at -0.4 or faster, e.g. walking
        // off a ledge at vSpeed -0.5, goes straight to Fall without a Jump.
        if (vSpeed <= -0.4 && !ground && dragonAnimation.lastAnimationName == "Run")
        {
            dragonAnimation.FadeIn("Fall", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // A positive vSpeed while airborne after Run counts as a jump and notifies OnJumped
        // listeners.
        if (vSpeed > 0 && !ground && dragonAnimation.lastAnimationName == "Run")
        {
            dragonAnimation.FadeIn("Jump", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
            OnJumped?.Invoke();
        }
        // Jump turns into Fall once the speed drops below -0.2, whether or not the ground flag is
        // set.
        if (vSpeed < -0.2 && dragonAnimation.lastAnimationName == "Jump")
        {
            dragonAnimation.FadeIn("Fall", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // Forced fall overrides every animation except Fall itself.
        if (dragonAnimation.lastAnimationName != "Fall" && isForceFall)
        {
            dragonAnimation.FadeIn("Fall", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // Run is the grounded default only when idle, slip, glue and forced fall are all off.
        // OnLanded fires on every entry into Run, including from Idle, Slip or Glue.
        if (ground && !isIdle && !slip && !glue && !isForceFall && dragonAnimation.lastAnimationName != "Run")
        {
            dragonAnimation.FadeIn("Run", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
            OnLanded?.Invoke();
        }
        if (ground && slip && dragonAnimation.lastAnimationName != "Slip")
        {
            dragonAnimation.FadeIn("Slip", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
            OnSlipped?.Invoke();
        }
        if (ground && glue && dragonAnimation.lastAnimationName != "Glue")
        {
            dragonAnimation.FadeIn("Glue", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup
                );
        }
        if (ground && isIdle && dragonAnimation.lastAnimationName != "Idle")
        {
            dragonAnimation.FadeIn("Idle", -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
    }

    /// <summary>
    /// Fades the animation in after fadeInTime seconds of scaled time, through a coroutine on this
    /// component.
    /// </summary>
    private void DelayedFadeIn(string animationName, float fadeInTime = 0.1f)
    {
        StartCoroutine(DelayedFadeInRountine(animationName, fadeInTime));
    }

    IEnumerator DelayedFadeInRountine(string animationName, float fadeInTime = 0.1f)
    {
        yield return new WaitForSeconds(fadeInTime);
        dragonAnimation.FadeIn(animationName, -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
    }
}
