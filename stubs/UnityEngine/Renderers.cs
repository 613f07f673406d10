// Stand-in for the Unity engine, which is not here: renderers, sound, animation and the camera.
// Their settings are kept as values; nothing is drawn or played.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        internal string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new Shader; Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public class LineRenderer : Behaviour
    {
        public Material material;
        public Color startColor;
        public Color endColor;
        public float startWidth;
        public float endWidth;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    // Gizmos are the editor's: they draw nothing here
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    // An orthographic camera of Unity's default size, on the whole screen
    public class Camera : Behaviour
    {
        const float orthographicSize = 5f;

        /// <summary>
        /// This stub does not check that the camera is enabled; Unity's Camera.main takes the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Resolution screen = Screen.currentResolution;
            float pixelsPerUnit = screen.height / (2f * orthographicSize);
            Vector3 offset = position - transform.position;
            return new Vector3(screen.width / 2f + offset.x * pixelsPerUnit, screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }
}
