// Stand-in for Unity: the player loop's messages (Awake, OnEnable, ...), Destroy, coroutines and 2D trigger physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Sends the messages a behaviour declares, found by name on its most derived type, private ones too.
    /// </summary>
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
        }

        /// <summary>
        /// Brings every behaviour under the object in line with its state: Awake once it is first active in
        /// the hierarchy, OnEnable/OnDisable as it turns on and off, coroutines stopped when inactive.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            foreach (GameObject g in Host.Subtree(root).ToList())
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.destroyed) continue;
                    if (!b.awoken && g.activeInHierarchy)
                    {
                        b.awoken = true;
                        Send(b, "Awake");
                    }
                    bool on = b.isActiveAndEnabled && b.awoken;
                    if (on != b.enabledSent)
                    {
                        b.enabledSent = on;
                        Send(b, on ? "OnEnable" : "OnDisable");
                    }
                    if (!g.activeInHierarchy) Coroutines.Stop(c => c.owner == b);
                }
            }
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), message);
            if (method is null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found is null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == message);
            }
            return messages[(type, message)] = found;
        }

        /// <summary>
        /// End of frame: the objects passed to Destroy go (OnDisable first) and compare equal to null from now on.
        /// </summary>
        internal static void DestroyPending()
        {
            List<Object> pending = Host.pendingDestroy.ToList();
            Host.pendingDestroy.Clear();
            foreach (Object o in pending) Kill(o);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed || o is Transform) return;
            List<Component> parts = o is GameObject g ? Host.Subtree(g).SelectMany(x => x.components).ToList()
                : o is Component c ? new List<Component> { c } : new List<Component>();
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
            {
                Coroutines.Stop(r => r.owner == b);
                if (b.enabledSent)
                {
                    b.enabledSent = false;
                    Send(b, "OnDisable");
                }
            }
            o.destroyed = true;
            foreach (Component part in parts) part.destroyed = true;
            if (o is GameObject go)
            {
                foreach (GameObject x in Host.Subtree(go)) x.destroyed = true;
                go.transform.Siblings().Remove(go.transform);
            }
            else if (o is Component single) single.owner.components.Remove(single);
        }
    }

    /// <summary>
    /// Runs coroutines: to the first yield at once, then on from frame to frame.
    /// </summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in running)
            {
                if (which(c)) c.done = true;
            }
        }

        /// <summary>
        /// Resumes each coroutine whose wait is over: a frame has passed, its seconds of scaled time
        /// have passed, or the coroutine it yielded has finished.
        /// </summary>
        internal static void Step()
        {
            foreach (Coroutine c in running.ToList())
            {
                if (c.done || Host.frameCount < c.resumeFrame) continue;
                if (c.waitFor is WaitForSeconds && Time.now < c.resumeTime - 1e-6) continue;
                if (c.waitFor is Coroutine other && !other.done) continue;
                Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        private static void Advance(Coroutine c)
        {
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            if (c.done) return;
            if (!more)
            {
                // A coroutine waiting for this one goes on at once.
                c.done = true;
                foreach (Coroutine waiting in running.Where(w => w.waitFor == c && !w.done).ToList()) Advance(waiting);
                return;
            }
            object yielded = c.routine.Current;
            if (yielded is IEnumerator nested) yielded = c.owner.StartCoroutine(nested);
            if (yielded is WaitForSeconds wait) c.resumeTime = Time.now + wait.seconds;
            c.waitFor = yielded;
            c.resumeFrame = Host.frameCount + 1;
        }
    }

    /// <summary>
    /// Trigger physics: a pair of active BoxCollider2Ds whose world boxes start to overlap.
    /// </summary>
    internal static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static void Step()
        {
            var boxes = Host.Hierarchy().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<BoxCollider2D>().Where(c => c.enabled && !c.destroyed))
                .Select(c => (collider: c, box: WorldBox(c))).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var entered = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i].collider, b = boxes[j].collider;
                    if (a.gameObject == b.gameObject || !boxes[i].box.Overlaps(boxes[j].box)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
                }
            }
            touching = now;
            foreach ((BoxCollider2D a, BoxCollider2D b) in entered)
            {
                if (!a.isActiveAndEnabled || !b.isActiveAndEnabled) continue;
                Enter(a.gameObject, b);
                Enter(b.gameObject, a);
            }
        }

        /// <summary>
        /// Trigger messages reach disabled behaviours too, as in Unity.
        /// </summary>
        private static void Enter(GameObject target, Collider2D other)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.destroyed) Lifecycle.Send(b, "OnTriggerEnter2D", other);
            }
        }

        private static Rect WorldBox(BoxCollider2D c)
        {
            var corners = new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) }
                .Select(k => (Vector2)c.transform.TransformPoint(new Vector3(c.offset.x + k.x * c.size.x / 2, c.offset.y + k.y * c.size.y / 2)))
                .ToList();
            float xMin = corners.Min(p => p.x), yMin = corners.Min(p => p.y);
            return new Rect(xMin, yMin, corners.Max(p => p.x) - xMin, corners.Max(p => p.y) - yMin);
        }
    }
}
