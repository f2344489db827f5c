// Stand-in of the Unity engine, not the engine itself: the player loop that the start program
// drives one frame at a time, and the game clock.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string methodName;
            public float due;
        }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> pendingDestroys = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        /// <summary>
        /// True while an Invoke of a live object or a scene load is still to come.
        /// </summary>
        public static bool IsPending
        {
            get { return SceneManager.IsLoadPending || invokes.Any(invocation => !invocation.target.destroyed); }
        }

        /// <summary>
        /// Start once on each live behaviour that has not started (in creation order), Update on every
        /// live behaviour, the Invokes that fell due, one clock step, then the destroys and a pending
        /// scene load.
        /// </summary>
        public static void RunFrame()
        {
            for (int i = 0; i < components.Count; i++)
            {
                MonoBehaviour behaviour = components[i] as MonoBehaviour;
                if (behaviour != null && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => b.started).ToList())
            {
                Call(behaviour, "Update");
            }
            foreach (Invocation invocation in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(invocation);
                if (!invocation.target.destroyed)
                {
                    Call(invocation.target, invocation.methodName);
                }
            }
            Time.time += Time.deltaTime;
            foreach (GameObject gameObject in pendingDestroys.ToList())
            {
                DestroyNow(gameObject);
            }
            pendingDestroys.Clear();
            SceneManager.LoadPending();
        }

        static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        internal static void DestroyAll()
        {
            foreach (GameObject gameObject in gameObjects.ToList())
            {
                DestroyNow(gameObject);
            }
            invokes.Clear();
        }

        static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            gameObject.transform.parent = null;
            gameObject.destroyed = true;
            gameObjects.Remove(gameObject);
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                components.Remove(component);
            }
        }

        internal static Object Find(int instanceId)
        {
            return gameObjects.Cast<Object>().Concat(components).FirstOrDefault(obj => obj.GetInstanceID() == instanceId);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed frame step.
        /// </summary>
        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float time { get; internal set; }
    }
}
