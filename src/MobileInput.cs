/*
 * Jump input for touch controls: the current handler calls the character's CrispJump directly,
 * while the older one presses and releases the Jump virtual button in the same call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;

using UnityStandardAssets._2D;

using UnityEngine;



public class MobileInput : MonoBehaviour {


    PlatformerCharacter2D m_Character;
    // Use this for initialization
    void Start () {
        m_Character = GameObject.FindObjectOfType<PlatformerCharacter2D>();

    }

    public void OnJumpButtonPressed_old() {
        Debug.Log("pressed");

        CrossPlatformInputManager.SetButtonDown("Jump");
        CrossPlatformInputManager.SetButtonUp("Jump");



    }

    public void OnJumpButtonPressed() {

        m_Character.CrispJump();


    }

    /// <summary>
    /// Releases Jump after the next physics step, so a press would last one fixed update.
    /// </summary>
    IEnumerator SetButtonUP() {
        yield return new WaitForFixedUpdate();
        CrossPlatformInputManager.SetButtonUp("Jump");
    }
}
