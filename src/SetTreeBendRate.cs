using UnityEngine;

public class SetTreeBendRate : MonoBehaviour
{
    private string isInverseKey = "isInverse";
    private string isNotInverseKey = "isNotInverse";
    [SerializeField]
    private Animator treeAnimator;
    public bool isInverse;
    // Start is called before the first frame update
    void Start()
    {
        // Only one of the two triggers fires, and the Animator must define both names.
        treeAnimator.SetTrigger(isInverse ? isInverseKey : isNotInverseKey);
    }
}
