// Stand-in of the Unity engine, not the engine itself: the components and services that the scripts
// touch. Nothing is drawn, played or simulated; what would be is kept as plain state.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Component
    {
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Screen and world share units here.
    /// </summary>
    public class Camera : Component
    {
        static readonly Camera mainCamera = new Camera();

        public static Camera main
        {
            get { return mainCamera; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the start program.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class Debug
    {
        /// <summary>
        /// One line on standard error, the player log.
        /// </summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
