// Stand-in for Unity's assets and Resources (TextAsset, Sprite, Texture, Texture2D, AudioClip, Font,
// Resources.Load): plain replacement reading the Resources folder. The art is missing, so art loads
// give blank placeholders and never fail; a missing prefab or text asset gives null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes => m_Bytes;
        public string text => Encoding.UTF8.GetString(m_Bytes);
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }
    public class AudioClip : Object
    {
        /// <summary>The clip's length in seconds (the art is missing: 0 unless a prefab sets it).</summary>
        public float length;
    }
    public class Font : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string Root => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(file + ".json"))
            {
                if (!prefabs.TryGetValue(path, out GameObject prefab))
                    prefabs[path] = prefab = Prefab.Build(File.ReadAllText(file + ".json"), true)[0];
                return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string dir = Path.GetDirectoryName(file), stem = Path.GetFileName(file);
                string text = Directory.Exists(dir) ? Directory.GetFiles(dir, stem + ".*").FirstOrDefault() : null;
                if (text != null) return new TextAsset(File.ReadAllBytes(text)) { name = stem };
            }
            // Art is missing: a blank placeholder of the asked type (an untyped load under a sound
            // folder is a clip, any other untyped art load a sprite).
            if (type == typeof(Object)) type = !path.StartsWith("Art/") ? null : path.Contains("Sound") ? typeof(AudioClip) : typeof(Sprite);
            if (type == null || !(typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type) || typeof(Font).IsAssignableFrom(type)))
                return null;
            Object art = type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type);
            art.name = Path.GetFileName(path);
            return art;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
        internal static void Reset() => prefabs.Clear();
    }
}
