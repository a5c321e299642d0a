/*
 * On every physics step, collects the ground-layer colliders within k_GroundedRadius of
 * m_GroundCheck and steps past this object's own collider.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour
{
    #region Serialized Fields

    /// <summary>
    /// Radius of the ground check circle in world units; 1 by default.
    /// </summary>
    [SerializeField] private float k_GroundedRadius = 1f;
    [SerializeField] private Transform m_GroundCheck;
    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] private GameObject shadowBlob;

    #endregion

    #region Monobehaviour

    private void FixedUpdate()
    {
        Collider2D[] colliders =
            Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
                if (colliders[i].gameObject != gameObject)
                {
                }
        }
    }

    #endregion
}
