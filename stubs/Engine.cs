// Stand-in for the Unity player loop: runs fixed 0.02 s frames over the scene's objects (Awake and
// Start, FixedUpdate, a sphere-overlap trigger pass, Update, coroutines) and prints the trace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        internal static int frame;
        static List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Log(string line) => Console.WriteLine($"{Time.time:0.00} {line}");

        /// <summary>Empties the scene and sets the clock back to 0.</summary>
        public static void Clear()
        {
            objects.Clear();
            keysDown.Clear();
            routines.Clear();
            touching.Clear();
            frame = 0;
        }

        /// <summary>The key counts as pressed down in the next frame.</summary>
        public static void PressKey(string key) => keysDown.Add(key);

        public static void Run(float seconds)
        {
            for (int i = (int) MathF.Round(seconds/frameTime); i > 0; i--) Step();
        }

        public static void Step()
        {
            var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in behaviours.Where(mb => !mb.awoken && mb.gameObject.activeInHierarchy))
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            foreach (MonoBehaviour mb in behaviours.Where(mb => !mb.started && mb.enabled && mb.gameObject.activeInHierarchy))
            {
                mb.started = true;
                Send(mb, "Start");
            }
            SendRunning(behaviours, "FixedUpdate");
            // Unity raises trigger messages only when one of the two colliders has a Rigidbody,
            // but this pass pairs any two spheres where at least one is a trigger.
            Physics();
            SendRunning(behaviours, "Update");

            var waiting = routines;
            routines = new List<(MonoBehaviour, IEnumerator, float)>();
            foreach (var r in waiting)
            {
                // A coroutine here keeps running while its object is inactive, whereas Unity stops
                // coroutines when the GameObject is deactivated.
                if (r.wake > Time.time + 0.001f) routines.Add(r);
                else if (!r.owner.gameObject.destroyed) Resume(r.owner, r.routine);
            }
            keysDown.Clear();
            frame++;
        }

        // Runs the coroutine to its next yield and wakes it after what it yielded.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            float wait = routine.Current is WaitForSeconds w ? w.seconds : frameTime;
            routines.Add((owner, routine, Time.time + wait));
        }

        internal static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            objects.Remove(obj);
            foreach (Transform child in obj.transform) Remove(child.gameObject);
        }

        static void SendRunning(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, message);
        }

        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            if (!messages.TryGetValue((mb.GetType(), message), out MethodInfo method))
                messages[(mb.GetType(), message)] = method = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(mb, args);
        }

        // Moves the rigidbodies, then sends trigger messages for spheres that begin or stop overlapping.
        static void Physics()
        {
            var active = objects.Where(o => o.activeInHierarchy).ToList();
            foreach (Rigidbody body in active.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
                body.transform.position += body.velocity*frameTime;

            var spheres = active.SelectMany(o => o.components.OfType<SphereCollider>()).ToArray();
            var centres = spheres.Select(s => s.transform.position).ToArray();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Length; i++)
            for (int j = i + 1; j < spheres.Length; j++)
            {
                var pair = (spheres[i], spheres[j]);
                if ((spheres[i].isTrigger || spheres[j].isTrigger) && spheres[i].gameObject != spheres[j].gameObject &&
                    Vector3.Distance(centres[i], centres[j]) < spheres[i].radius + spheres[j].radius && now.Add(pair) && !touching.Contains(pair))
                    Trigger("OnTriggerEnter", pair);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy))
                Trigger("OnTriggerExit", pair);
            touching = now;
        }

        static void Trigger(string message, (SphereCollider a, SphereCollider b) pair)
        {
            foreach (MonoBehaviour mb in pair.a.gameObject.components.OfType<MonoBehaviour>()) Send(mb, message, pair.b);
            foreach (MonoBehaviour mb in pair.b.gameObject.components.OfType<MonoBehaviour>()) Send(mb, message, pair.a);
        }
    }
}
