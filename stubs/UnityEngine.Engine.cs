// Stand-in for the Unity engine, so that the game's scripts run without it: the frame loop that
// sends Awake, Start, Update and OnTriggerEnter, coroutines, time and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine at once up to its first yield. A routine that has already finished
        /// gives null.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            return Engine.Step(c) ? c : null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if(routine != null)
            {
                routine.done = true;
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Plays the engine's part for the start and the tests: the scene's objects and the frame loop.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static int frameCount;

        /// <summary>
        /// Empties the scene, for a new scene load.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            contacts.Clear();
            Time.now = 0;
            Input.pressed.Clear();
            Application.quitting = false;
            AudioSource.played.Clear();
        }

        /// <summary>
        /// One frame: Awake, Start and Update on the active behaviours, then the waiting coroutines,
        /// then trigger contacts; then time moves on and the pressed keys are let go.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;

            List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
            foreach(MonoBehaviour b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach(MonoBehaviour b in behaviours.Where(b => !b.started && b.enabled && IsLive(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach(MonoBehaviour b in behaviours.Where(b => b.started && b.enabled && IsLive(b)))
            {
                Send(b, "Update");
            }

            foreach(Coroutine c in coroutines.ToList())
            {
                if(!c.done && c.lastFrame < frameCount && Time.now + 1e-6 >= c.resumeAt)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);

            Triggers();

            Time.now += deltaTime;
            Input.pressed.Clear();
        }

        /// <summary>
        /// Every component of type T on an active object, in the order the objects were made.
        /// </summary>
        internal static List<T> Active<T>() where T : Component
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        static bool IsLive(Component c)
        {
            return c.gameObject.activeInHierarchy && c.gameObject.components.Contains(c);
        }

        /// <summary>
        /// Resumes the coroutine up to its next yield; false once it has finished.
        /// </summary>
        internal static bool Step(Coroutine c)
        {
            if(!c.routine.MoveNext())
            {
                c.done = true;
                return false;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = wait == null ? 0 : Time.now + wait.seconds;
            c.lastFrame = frameCount;
            if(!coroutines.Contains(c))
            {
                coroutines.Add(c);
            }
            return !c.done;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach(Coroutine c in coroutines.Where(c => c.owner == owner))
            {
                c.done = true;
            }
        }

        /// <summary>
        /// The first frame in which an active collider overlaps an active trigger, both objects
        /// get OnTriggerEnter.
        /// </summary>
        static void Triggers()
        {
            List<Collider> colliders = Active<Collider>();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            foreach(Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach(Collider other in colliders.Where(c => c.gameObject != trigger.gameObject))
                {
                    Vector3 d = trigger.transform.position - other.transform.position;
                    float reach = trigger.radius + other.radius;
                    if(d.x * d.x + d.y * d.y + d.z * d.z < reach * reach)
                    {
                        touching.Add((trigger, other));
                    }
                }
            }
            foreach((Collider trigger, Collider other) in touching.Where(p => !contacts.Contains(p)))
            {
                if(IsLive(trigger) && IsLive(other))
                {
                    SendAll(trigger.gameObject, "OnTriggerEnter", other);
                    SendAll(other.gameObject, "OnTriggerEnter", trigger);
                }
            }
            contacts = touching;
        }

        static void SendAll(GameObject go, string message, params object[] args)
        {
            foreach(MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, message, args);
            }
        }

        /// <summary>
        /// Calls the message by name, public or private, also where a base class declares it.
        /// </summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            for(Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if(m != null)
                {
                    m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
                    return;
                }
            }
        }
    }

    public static class Time
    {
        internal static double now;

        public static float deltaTime;
    }

    public enum KeyCode
    {
        Escape,
        Space,
        P,
        Q
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        /// <summary>
        /// For the start: the key is down during the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }
    }

    public static class Application
    {
        /// <summary>
        /// For the start, which ends once the game has asked to quit.
        /// </summary>
        public static bool quitting;

        public static void Quit()
        {
            quitting = true;
        }
    }
}
