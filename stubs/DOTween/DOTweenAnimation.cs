// Stand-in for DOTween Pro's DOTweenAnimation component (an inspector-set tween on its own
// Transform): plain replacement so the game's code runs without the library.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Scale }
}

namespace DG.Tweening
{
    /// <summary>
    /// Tweens its Transform's position, local position or scale to endValueV3 (relative to the
    /// start with isRelative). With autoPlay it starts on Start; DORestart puts the Transform back to
    /// the first start value and plays again.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool isRelative;
        public bool autoPlay = true;
        public Vector3 endValueV3;

        TweenerCore<Vector3, Vector3, NoOptions> tween;
        bool hasStart;
        Vector3 firstStart;

        void Start()
        {
            if (autoPlay && tween == null) CreateTween();
        }

        public void DORestart()
        {
            if (tween != null)
            {
                if (tween.started && !hasStart) { hasStart = true; firstStart = tween.startValue; }
                tween.Kill(false);
            }
            if (hasStart && animationType != DOTweenAnimationType.None) Setter()(firstStart);
            CreateTween();
        }

        void CreateTween()
        {
            if (animationType == DOTweenAnimationType.None) return;
            DOGetter<Vector3> get = Getter();
            Vector3 end = isRelative ? get() + endValueV3 : endValueV3;
            tween = DOTween.To(transform, get, Setter(), end, duration);
            tween.ease = easeType;
            tween.delay = delay;
            tween.loops = loops == 0 ? 1 : loops;
            tween.loopType = loopType;
        }

        DOGetter<Vector3> Getter()
        {
            Transform t = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: return () => t.position;
                case DOTweenAnimationType.LocalMove: return () => t.localPosition;
                default: return () => t.localScale;
            }
        }

        DOSetter<Vector3> Setter()
        {
            Transform t = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: return v => t.position = v;
                case DOTweenAnimationType.LocalMove: return v => t.localPosition = v;
                default: return v => t.localScale = v;
            }
        }
    }
}
