using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets._2D
{
    /// <summary>
    /// The player's character. The world scrolls past it, so its own horizontal speed stays 0 while
    /// it just runs; ice, glue, tornado, propeller and teleport platforms change its motion.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class PlatformerCharacter2D : MonoBehaviour
    {
        [SerializeField] private float m_JumpForce = 7f;            // upward velocity given by a jump
        [SerializeField] private Transform m_GroundCheck;
        [SerializeField] private LayerMask m_WhatIsGround;
        [SerializeField] private float k_GroundedRadius = 0.2f;
        [SerializeField] private BoneAnimation m_Anim;

        public bool m_Grounded;
        public bool m_CanJump = true;

        public Action<bool> OnGroundedStateChanged;
        public Action OnJumped;

        private Rigidbody2D m_Rigidbody2D;
        private bool m_IsIdle;
        private bool m_IsDead;
        private bool m_InFallZone;
        private float m_GravityScale;

        /// <summary>
        /// Horizontal speed of the character itself, on top of the world's scrolling.
        /// </summary>
        public float Velocity {
            get {
                return Body.velocity.x;
            }
        }

        // Looked up on first use: LevelManager.Awake may call InvokeIdle before this Awake runs.
        private Rigidbody2D Body {
            get {
                if (m_Rigidbody2D == null) {
                    m_Rigidbody2D = GetComponent<Rigidbody2D>();
                }
                return m_Rigidbody2D;
            }
        }

        private BoneAnimation Anim {
            get {
                if (m_Anim == null) {
                    m_Anim = GetComponentInChildren<BoneAnimation>();
                }
                return m_Anim;
            }
        }

        private void Update()
        {
            if (CrossPlatformInputManager.GetButtonDown("Jump")) {
                CrispJump();
            }
        }

        private void FixedUpdate()
        {
            bool grounded = false;
            // A rising body is not grounded, so a jump is not undone by the still overlapping check.
            if (Body.velocity.y <= 0.01f) {
                Collider2D[] colliders = Physics2D.OverlapCircleAll(GetGround(), k_GroundedRadius, m_WhatIsGround);
                for (int i = 0; i < colliders.Length; i++) {
                    if (colliders[i].gameObject != gameObject && !colliders[i].isTrigger) {
                        grounded = true;
                        break;
                    }
                }
            }
            SetGrounded(grounded);

            if (m_IsDead) {
                Body.velocity = Vector2.zero;
            }
            SetAnimFloat("vSpeed", Body.velocity.y);
        }

        public Vector3 GetGround()
        {
            return m_GroundCheck != null ? m_GroundCheck.position : transform.position;
        }

        public void CrispJump()
        {
            if (!m_Grounded || !m_CanJump || m_IsIdle || m_IsDead) {
                return;
            }
            Body.velocity = new Vector2(Body.velocity.x, m_JumpForce);
            SetGrounded(false);
            SetAnimFloat("vSpeed", m_JumpForce);
            if (OnJumped != null) {
                OnJumped();
            }
        }

        /// <summary>
        /// While idle the character stands (no speed of its own, no jump) but still falls onto the
        /// ground below, where the Idle animation plays: after a respawn it lands on the respawn
        /// platform during the wait.
        /// </summary>
        public void InvokeIdle(bool isIdle)
        {
            m_IsIdle = isIdle;
            if (isIdle) {
                Body.velocity = new Vector2(0f, Body.velocity.y);
            }
            SetAnimBool("isIdle", isIdle);
        }

        public void InvokeDeath()
        {
            SetDead(true);
            UpdateFallPose();
        }

        public void Respawn()
        {
            SetDead(false);
            m_InFallZone = false;
            Body.velocity = Vector2.zero;
            SetSlipState(false);
            SetGlueState(false);
            UpdateFallPose();
        }

        public void SetSlipState(bool isSlipping)
        {
            SetAnimBool("Slip", isSlipping);
        }

        public void SetGlueState(bool isGlued)
        {
            SetAnimBool("Glue", isGlued);
        }

        public void SpeedUpCharacter(float speed)
        {
            if (m_IsDead || m_IsIdle) {
                return;
            }
            Body.velocity = new Vector2(speed, Body.velocity.y);
        }

        /// <summary>
        /// A sideways push by distance, which leaves the speed as it is.
        /// </summary>
        public void SimplyMove(float distance)
        {
            if (m_IsDead) {
                return;
            }
            transform.position += new Vector3(distance, 0f, 0f);
        }

        public void MultiplyVelocity(float x, float y)
        {
            Body.velocity = new Vector2(Body.velocity.x * x, Body.velocity.y * y);
        }

        /// <summary>
        /// Stops the vertical motion; resetHorizontal stops the horizontal speed too.
        /// </summary>
        public void ResetVelocity(bool resetHorizontal)
        {
            Body.velocity = new Vector2(resetHorizontal ? 0f : Body.velocity.x, 0f);
        }

        public void AddVerticalVelocity(float velocity)
        {
            if (m_IsDead) {
                return;
            }
            Body.velocity = new Vector2(Body.velocity.x, Body.velocity.y + velocity);
        }

        /// <summary>
        /// Pushes the body up for this physics step; inside a fall zone the character shows its fall
        /// pose until ExitFalLZone.
        /// </summary>
        public void AddUpForce(float force, bool isFallZone)
        {
            if (m_IsDead) {
                return;
            }
            Body.AddForce(Vector2.up * force);
            if (m_InFallZone != isFallZone) {
                m_InFallZone = isFallZone;
                UpdateFallPose();
            }
        }

        public void ExitFalLZone()
        {
            m_InFallZone = false;
            UpdateFallPose();
        }

        private void SetGrounded(bool grounded)
        {
            SetAnimBool("Ground", grounded);
            if (m_Grounded != grounded) {
                m_Grounded = grounded;
                if (OnGroundedStateChanged != null) {
                    OnGroundedStateChanged(grounded);
                }
            }
        }

        // Dead, the body neither falls nor moves; its own gravity scale comes back after.
        private void SetDead(bool isDead)
        {
            if (isDead && !m_IsDead) {
                m_GravityScale = Body.gravityScale;
                Body.gravityScale = 0f;
            } else if (!isDead && m_IsDead) {
                Body.gravityScale = m_GravityScale;
            }
            m_IsDead = isDead;
            if (isDead) {
                Body.velocity = Vector2.zero;
            }
        }

        private void UpdateFallPose()
        {
            SetAnimBool("Fall", m_IsDead || m_InFallZone);
        }

        private void SetAnimBool(string name, bool value)
        {
            if (Anim != null) {
                Anim.SetBool(name, value);
            }
        }

        private void SetAnimFloat(string name, float value)
        {
            if (Anim != null) {
                Anim.SetFloat(name, value);
            }
        }
    }
}
