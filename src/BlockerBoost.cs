/*
 * While the boost is active, the element placer blocks one random platform and an indicator is
 * pinned to that platform's centre; ending the boost unblocks the platform and hides the
 * indicator.
 */
using UnityEngine;

public class BlockerBoost : BaseBoost
{
    [SerializeField]
    private GameObject blockIndicator;
    private ElementSetPlacerUI elementPlacer;
    private Transform platfTransform;
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        // The placer is looked up here, so the enable and disable hooks rely on Start having run
        // first.
        elementPlacer = FindObjectOfType<ElementSetPlacerUI>();
    }

    protected override void EnableBoostLogic() {

        platfTransform = elementPlacer.BlockRandomPlatform();
        if (platfTransform != null && blockIndicator != null) {
            blockIndicator.SetActive(true);
            blockIndicator.transform.position = platfTransform.GetComponent<Platform>().GetPlatformCenter();
            // Parenting makes the indicator follow the platform; disabling only hides it, and it
            // stays parented until the next enable moves it.
            blockIndicator.transform.SetParent(platfTransform);
        }

    }

    protected override void DisableBoostLogic() {

        elementPlacer.UnBlockRandomPlatform();
        if (blockIndicator != null) {
            blockIndicator.SetActive(false);
        }

    }
}
