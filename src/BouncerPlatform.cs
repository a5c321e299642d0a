/*
 * Runs a tornado zone around two Bouncers. When the player enters, the enabled trigger fires,
 * jumping is blocked, both bouncers switch on after 0.3 s, and jumping returns after 1.3 s. On
 * exit the bouncers switch off, the slowDown speed change is disabled, the player's velocity is
 * scaled by 0.7 with 1.1 as the second argument, and the disabled trigger fires. A player death
 * reported by LevelManager resets the animation triggers, shows slowDown again and points
 * Bouncer's shared direction back to right.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class BouncerPlatform : MonoBehaviour
{
    private const string ANIMATION_IS_ENABLED_VARIABLE_NAME = "isEnabled";
    private const string ANIMATION_IS_DISABLED_VARIABLE_NAME = "isDisabled";
    private const float PLAYER_SPEED_MULTIPLIER_ON_EXIT_TORNADO = 0.7f;

    #region Serialized Fields

    [SerializeField] private Animator tornadoAnimation;
    [SerializeField] private Bouncer bouncer1;
    [SerializeField] private Bouncer bouncer2;

    [SerializeField] private SpeedBoosts slowDown;

    #endregion

    #region Static Fields

    /// <summary>
    /// Static, so every tornado platform shares one character reference; Awake searches only while
    /// it is still null.
    /// </summary>
    private static UnityStandardAssets._2D.PlatformerCharacter2D character;

    #endregion
    
    #region Monobehaviour

    void Start()
    {
        LevelManager.singleton.OnPlayerDie += OnPLayerDieHandler;
    }

    private void Awake()
    {
        if (character == null)
        {
            character = FindObjectOfType<UnityStandardAssets._2D.PlatformerCharacter2D>();
        }
    }

    private void OnDestroy()
    {
        if (LevelManager.singleton != null)
        {
            LevelManager.singleton.OnPlayerDie -= OnPLayerDieHandler;
        }
    }

    private void OnPLayerDieHandler(bool isObstacle)
    {
        ResetPlatformState();
    }

    private void ResetPlatformState()
    {
        bouncer1.gameObject.SetActive(false);
        tornadoAnimation.ResetTrigger(ANIMATION_IS_DISABLED_VARIABLE_NAME);        
        tornadoAnimation.ResetTrigger(ANIMATION_IS_ENABLED_VARIABLE_NAME);
        
        slowDown.EnableVisibility();
        
        Bouncer.isRightOriented = true;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == GlobalParams.TAG_PLAYER)
        {
            // Enable and EnableJump are called by their string names, so renaming either method
            // silently stops these delayed calls.
            Invoke("Enable", 0.3f);
            // Setting one trigger and clearing the other keeps a disabled trigger left from an
            // earlier exit from firing after this entry.
            tornadoAnimation.SetTrigger(ANIMATION_IS_ENABLED_VARIABLE_NAME);
            tornadoAnimation.ResetTrigger(ANIMATION_IS_DISABLED_VARIABLE_NAME);

            character.m_CanJump = false;
            Invoke("EnableJump", 1.3f);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.tag == GlobalParams.TAG_PLAYER)
        {
            bouncer1.gameObject.SetActive(false);
            bouncer2.gameObject.SetActive(false);

            // Exit runs even if the delayed Enable has not fired yet; Enable will then switch the
            // bouncers back on 0.3 s after entry.
            slowDown.DisableSpeedChange();            
            character.MultiplyVelocity(PLAYER_SPEED_MULTIPLIER_ON_EXIT_TORNADO, 1.1f);
            tornadoAnimation.SetTrigger(ANIMATION_IS_DISABLED_VARIABLE_NAME);
            tornadoAnimation.ResetTrigger(ANIMATION_IS_ENABLED_VARIABLE_NAME);            
            
        }
    }

    #endregion

    #region Methods

    void EnableJump()
    {
        character.m_CanJump = true;
    }

    void Enable()
    {
        bouncer1.gameObject.SetActive(true);
        bouncer2.gameObject.SetActive(true);
    }
    #endregion

}
