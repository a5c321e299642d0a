// Stand-in for the DragonBones Unity runtime: the skeletal animation runtime is not rebuilt,
// only which animation was faded in last is tracked.
namespace DragonBones
{
    public enum AnimationFadeOutMode
    {
        None,
        SameLayer,
        SameGroup,
        SameLayerAndGroup,
        All
    }

    public class AnimationState
    {
        public string name;
        public float fadeInTime;
        public int playTimes;
        public int layer;
        public string group;
        public AnimationFadeOutMode fadeOutMode;
    }

    public class Animation
    {
        public string lastAnimationName { get; private set; }
        public AnimationState lastAnimationState { get; private set; }

        /// <summary>Makes the named animation the last one. Returns null for an empty name.</summary>
        public AnimationState FadeIn(string animationName, float fadeInTime = -1f, int playTimes = -1, int layer = 0, string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            if (string.IsNullOrEmpty(animationName))
                return null;
            lastAnimationName = animationName;
            lastAnimationState = new AnimationState
            {
                name = animationName,
                fadeInTime = fadeInTime,
                playTimes = playTimes,
                layer = layer,
                group = group,
                fadeOutMode = fadeOutMode
            };
            return lastAnimationState;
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
