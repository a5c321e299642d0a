// Stand-in for the DragonBones Unity runtime: the skeletal animation runtime is not rebuilt,
// only which animation was faded in last is tracked.
namespace DragonBones
{
    public enum AnimationFadeOutMode
    {
        SameLayerAndGroup
    }

    public class Animation
    {
        public string lastAnimationName { get; private set; }

        /// <summary>Makes the named animation the last one.</summary>
        public void FadeIn(string animationName, float fadeInTime, int playTimes, int layer, string group, AnimationFadeOutMode fadeOutMode)
        {
            lastAnimationName = animationName;
        }
    }

    public class Armature
    {
        private readonly Animation _animation = new Animation();

        public Animation animation
        {
            get { return _animation; }
        }
    }

    public class UnityArmatureComponent : UnityEngine.MonoBehaviour
    {
        // Created with the component, so it is there before any Start reads it.
        private readonly Armature _armature = new Armature();

        public Armature armature
        {
            get { return _armature; }
        }
    }
}
