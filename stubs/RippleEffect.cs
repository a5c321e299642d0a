// Stand-in for the RippleEffect camera image effect: there is no rendering here, so it is only a
// component that can be enabled and disabled.
public class RippleEffect : UnityEngine.MonoBehaviour
{
}
