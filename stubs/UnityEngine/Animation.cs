// Stand-in for Unity's animation types (Animator, RuntimeAnimatorController, AnimationClip,
// AnimatorControllerParameter, AnimationCurve, Keyframe): plain replacement so the game's code runs
// without Unity. Nothing is animated; the Animator keeps its bool parameters and layer weights, and
// its clips' names and lengths, as read from the prefab.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A clip known by name and length (seconds).</summary>
    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>The controller's clips.</summary>
    public class RuntimeAnimatorController : Object
    {
        readonly AnimationClip[] clips;

        public AnimationClip[] animationClips => clips;

        internal RuntimeAnimatorController(AnimationClip[] clips)
        {
            this.clips = clips ?? new AnimationClip[0];
        }
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    /// <summary>
    /// Prefab fields: "boolParameters" (the controller's bool parameter names, all false at start) and
    /// "clips" (objects with "name" and "length"). Setting or reading an unknown parameter does
    /// nothing (false), as in a Unity player.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] string[] boolParameters = new string[0];
        [SerializeField] AnimationClip[] clips = new AnimationClip[0];

        Dictionary<string, bool> bools;
        RuntimeAnimatorController controller;

        Dictionary<string, bool> Bools
        {
            get
            {
                if (bools == null)
                {
                    bools = new Dictionary<string, bool>();
                    foreach (string p in boolParameters ?? new string[0]) bools[p] = false;
                }
                return bools;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController =>
            controller ?? (controller = new RuntimeAnimatorController(clips));

        public int parameterCount => Bools.Count;

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (string p in Bools.Keys) list.Add(new AnimatorControllerParameter { name = p });
                return list.ToArray();
            }
        }

        public void SetBool(string name, bool value)
        {
            if (name != null && Bools.ContainsKey(name)) Bools[name] = value;
        }

        public bool GetBool(string name) => name != null && Bools.TryGetValue(name, out bool v) && v;

        /// <summary>Nothing is drawn, so a layer's weight changes nothing here.</summary>
        public void SetLayerWeight(int layerIndex, float weight) { }

        /// <summary>Advances the animator by deltaTime; there is no animation to advance here.</summary>
        public void Update(float deltaTime) { }
    }

    /// <summary>A curve as its keys (read from JSON by the game).</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
    }

    public struct Keyframe
    {
        public float time;
        public float value;
    }
}
