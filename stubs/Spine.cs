// Stand-in for the Spine runtime for Unity (Spine.Unity.SkeletonAnimation): plain replacement so the
// game's code runs without it. Nothing is drawn or animated; the component keeps the name of the
// animation it is told to play.
namespace Spine.Unity
{
    /// <summary>Prefab field: "animationName" (the animation playing at start).</summary>
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] string animationName;

        public string AnimationName
        {
            get => animationName;
            set => animationName = value;
        }
    }
}
