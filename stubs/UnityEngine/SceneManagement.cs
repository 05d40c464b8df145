// Stand-in for Unity's UnityEngine.SceneManagement: plain replacement that builds a scene from its
// view file Resources/Scenes/<name>.json after unloading every root not kept by DontDestroyOnLoad.
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;

        /// <summary>Loads at the end of the current frame, as Unity loads it before the next.</summary>
        public static void LoadScene(string sceneName) => Player.EndOfFrame.Add(() => Load(sceneName));

        /// <summary>Progress rises over frames to 0.9, then waits for allowSceneActivation to load.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            void Tick()
            {
                if (op.progress < 0.9f) op.progress = System.Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    Load(sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                    return;
                }
                Player.EndOfFrame.Add(Tick);
            }
            Player.EndOfFrame.Add(Tick);
            return op;
        }

        internal static void Load(string sceneName)
        {
            string file = Path.Combine(Resources.Root, "Scenes", sceneName + ".json");
            if (!File.Exists(file)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no " + file); return; }
            foreach (GameObject root in Player.Roots.Where(r => !r.persistent).ToArray()) Player.DestroyNow(root);
            active = new Scene { name = sceneName };
            Prefab.Build(File.ReadAllText(file), false);
        }
    }
}
