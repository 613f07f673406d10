// Stand-in for the Unity engine, which is not here: the frame loop, and the host's side of it
// (running frames on the keys held, building a scene by its name, keeping prefabs out of the scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The host builds the scene of a name; its objects are the running scene
        public static Action<string> buildScene;
        public static string sceneName = "";
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static List<(MonoBehaviour owner, IEnumerator routine, int frame, float time)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
        static int frame;
        static bool inFrame;
        static string nextScene;

        // A prefab stays out of the running scene
        public static void Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children)
                Prefab(child.gameObject);
        }

        // Loads at the end of the frame, or at once between frames
        public static void Load(string name)
        {
            nextScene = name;
            if (!inFrame)
                LoadNext();
        }

        static void LoadNext()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            routines.Clear();
            destroys.Clear();
            sceneName = nextScene;
            nextScene = null;
            buildScene?.Invoke(sceneName);
        }

        public static void Frame(IEnumerable<KeyCode> keys)
        {
            pressed = new HashSet<KeyCode>(keys.Except(held));
            held = new HashSet<KeyCode>(keys);
            inFrame = true;
            frame++;
            Time.time += Time.deltaTime;
            for (int i = 0; i < objects.Count; i++)
            {
                foreach (MonoBehaviour b in objects[i].components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!b.started && Live(b))
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
            }
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            foreach (var r in routines.ToArray())
            {
                if (r.frame < frame && r.time <= Time.time && routines.Remove(r))
                    Resume(r.owner, r.routine);
            }
            Broadcast("LateUpdate");
            foreach (var d in destroys.ToArray())
            {
                if (d.time <= Time.time && destroys.Remove(d) && Object.Alive(d.obj))
                    d.obj.DestroyNow();
            }
            inFrame = false;
            if (nextScene != null)
                LoadNext();
        }

        static bool Live(MonoBehaviour b) => Object.Alive(b) && b.enabled && b.gameObject.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (GameObject go in objects.ToArray())
                Message(go, message);
        }

        // Sends a message to the started, enabled behaviours of an active object
        internal static void Message(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.started && Live(b))
                    Send(b, message, args);
            }
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, method.GetParameters().Length == 0 ? null : args);
        }

        // Runs a coroutine to its next yield; it goes on in a later frame, after its wait
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!Object.Alive(owner) || !routine.MoveNext())
                return;
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
            routines.Add((owner, routine, frame, Time.time + wait));
        }
    }
}
