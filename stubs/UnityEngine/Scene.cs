// Stand-in for the Unity engine: camera, particles, canvas, UI images and scene loading.
// Nothing is rendered: these keep the values that the game's scripts set and read.
using System;

namespace UnityEngine
{
    /// <summary>World units are screen pixels.</summary>
    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class ParticleSystem : Component
    {
        Color _startColor;

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule { ps = this };

        public void Play()
        {
            isPlaying = true;
        }

        public struct MainModule
        {
            internal ParticleSystem ps;

            public Color startColor
            {
                get { return ps._startColor; }
                set { ps._startColor = value; }
            }
        }
    }

    /// <summary>The scale factor is the one of a CanvasScaler on the same object that scales
    /// with the screen size, 1 without one.</summary>
    public class Canvas : Behaviour
    {
        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler s = GetComponent<UI.CanvasScaler>();
                if (s == null)
                {
                    return 1f;
                }
                float w = MathF.Log2(Screen.width / s.referenceResolution.x), h = MathF.Log2(Screen.height / s.referenceResolution.y);
                return MathF.Pow(2f, w + (h - w) * s.matchWidthOrHeight);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Stand-in only: the name of the scene last loaded, for the start to read.</summary>
        public static string sceneName;

        /// <summary>The current scene's objects are destroyed at the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            sceneName = name;
            foreach (GameObject go in Engine.objects)
            {
                Object.Destroy(go);
            }
        }
    }
}
