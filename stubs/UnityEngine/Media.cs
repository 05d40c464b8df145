// Stand-in for Unity's AudioSource, Camera, RenderTexture and UnityEngine.Video (VideoPlayer, VideoClip):
// plain replacement so the game's code runs without Unity. Nothing is heard or drawn; playback is
// only timed, so isPlaying and the video's end event behave as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays a clip in silence. After Play, isPlaying stays true until Stop, or, when not looping,
    /// until the clip's length has passed (at least one frame, as the placeholder clips have length 0).
    /// Audio runs on unscaled time, as in Unity.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float spatialBlend;

        bool playing;
        float playedTime;
        int startFrame;

        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playedTime = 0f;
            startFrame = Time.frameCount;
        }

        public void Stop()
        {
            playing = false;
        }

        void Update()
        {
            if (!playing || Time.frameCount == startFrame) return;
            playedTime += Time.unscaledDeltaTime;
            if (clip == null || (!loop && playedTime >= clip.length)) playing = false;
        }

        void OnDisable()
        {
            playing = false;
        }
    }

    /// <summary>A camera that draws nothing; it keeps its settings and finds the main camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged "MainCamera" (or named so); else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var cameras = new List<Camera>();
                foreach (GameObject root in Player.Roots.ToArray())
                    foreach (Camera c in root.GetComponentsInChildren<Camera>())
                        if (c.isActiveAndEnabled) cameras.Add(c);
                foreach (Camera c in cameras)
                    if (c.gameObject.tag == "MainCamera") return c;
                foreach (Camera c in cameras)
                    if (c.name == "MainCamera") return c;
                return cameras.Count > 0 ? cameras[0] : null;
            }
        }

        public void Render() { }
    }

    /// <summary>A render target of the given size; nothing is drawn into it.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}

namespace UnityEngine.Video
{
    /// <summary>A video asset; only its length (seconds) matters here.</summary>
    public class VideoClip : Object
    {
        public double length;
    }

    /// <summary>
    /// Plays a clip in silence: it starts when enabled (playOnAwake) or on Play, and after the clip's
    /// length of playing time raises loopPointReached once and stops. Video runs on unscaled time,
    /// as Unity's default free-running clock.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;
        public bool playOnAwake = true;
        public Camera targetCamera;

        public event EventHandler loopPointReached;

        bool playing;
        double playedTime;
        int startFrame;

        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null || playing) return;
            playing = true;
            playedTime = 0;
            startFrame = Time.frameCount;
        }

        public void Stop()
        {
            playing = false;
            playedTime = 0;
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        void OnDisable()
        {
            playing = false;
        }

        void Update()
        {
            if (!playing || Time.frameCount == startFrame) return;
            playedTime += Time.unscaledDeltaTime;
            if (clip == null) { playing = false; return; }
            if (playedTime >= clip.length)
            {
                playing = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
