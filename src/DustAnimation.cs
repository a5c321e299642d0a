using UnityEngine;
using UnityStandardAssets._2D;

public class DustAnimation : MonoBehaviour
{
    [SerializeField]
    private bool isJump = true;
    [SerializeField]
    private Vector3 offset = new Vector3(0, -0.4f, 0);

    [SerializeField]
    private Animator leftLegAnimator;
    [SerializeField]
    private Animator rightLegAnimator;
    [SerializeField]
    private BoneAnimation abyAnimator;
    [SerializeField]
    private PlatformerCharacter2D aby;
    [SerializeField]
    private LayerMask layers;

    private float notGroundedTime;
    private float groundTreshhold;

    private void OnEnable()
    {
        // isJump is read again in OnDisable, so the same event is added here and removed there.
        if (isJump)
        {
            abyAnimator.OnJumped += EmitPuffs;
        }
        else
        {
            abyAnimator.OnLanded += EmitPuffs;
        }
    }

    private void OnDisable()
    {
        if (isJump)
        {
            abyAnimator.OnJumped -= EmitPuffs;
        }
        else
        {
            abyAnimator.OnLanded -= EmitPuffs;
        }
    }

    private void EmitPuffs()
    {
        RaycastHit2D hit = Physics2D.Linecast(aby.GetGround(), aby.GetGround() + new Vector3(0, -0.5f, 0), layers);

        if (!hit)
        {
            return;
        }

        transform.position = hit.point;
        if (!isJump)
        {
            transform.position += offset;
        }
        leftLegAnimator.SetTrigger("Puff");
        rightLegAnimator.SetTrigger("Puff");
    }
}
