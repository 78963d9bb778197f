// Stand-in for Unity: the player loop and the host API that example/ and tests/ drive it with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does around the scripts: frames, input, pointer events and a text view of the screen.
    /// </summary>
    public static class Host
    {
        internal const float Step = 1f / 60f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        /// <summary>Every line Debug.Log and Debug.LogError printed.</summary>
        public static List<string> log = new List<string>();

        internal static int frameCount;
        internal static readonly List<Transform> rootTransforms = new List<Transform>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Action> pendingEvents = new List<Action>();

        /// <summary>
        /// One frame of 1/60 s game time: the last frame's layout, input and pointer events, Start, triggers, Update,
        /// coroutines, OnGUI, pending destroys, then time moves on.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            foreach (GridLayoutGroup grid in Lifecycle.behaviours.OfType<GridLayoutGroup>().Where(g => g.isActiveAndEnabled)) grid.SetLayout();
            Input.BeginFrame();
            List<Action> events = pendingEvents.ToList();
            pendingEvents.Clear();
            foreach (Action e in events) e();
            foreach (MonoBehaviour b in Lifecycle.behaviours.ToList())
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Lifecycle.Send(b, "Start");
            }
            Physics2D.Step();
            foreach (MonoBehaviour b in Lifecycle.behaviours.ToList())
            {
                if (b.started && b.isActiveAndEnabled) Lifecycle.Send(b, "Update");
            }
            Coroutines.Step();
            GUI.BeginFrame();
            foreach (MonoBehaviour b in Lifecycle.behaviours.ToList())
            {
                if (b.isActiveAndEnabled) Lifecycle.Send(b, "OnGUI");
            }
            Lifecycle.DestroyPending();
            Time.now += Step * Time.timeScale;
            Input.EndFrame();
            GUI.EndFrame();
        }

        /// <summary>
        /// Runs round(seconds * 60) frames, stopping early once the game quits.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        /// <summary>
        /// Destroys every object at once and clears input, GUI state, events, time, log and the PlayerPrefs cache.
        /// </summary>
        public static void Reset()
        {
            foreach (Transform root in rootTransforms.ToList()) Lifecycle.Kill(root.gameObject);
            Lifecycle.behaviours.Clear();
            Coroutines.running.Clear();
            Physics2D.touching.Clear();
            pendingDestroy.Clear();
            pendingEvents.Clear();
            Input.Clear();
            GUI.Clear();
            PlayerPrefs.values = null;
            quit = false;
            log.Clear();
            Time.timeScale = 1;
            Time.now = 0;
            frameCount = 0;
        }

        public static void PressKey(KeyCode key)
        {
            Input.queued.Add(key);
            Input.taps.Add(key);
        }

        public static void HoldKey(KeyCode key)
        {
            Input.queued.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.held.Remove(key);
        }

        /// <summary>
        /// A left click on the object next frame: GetMouseButtonDown(0) and IPointerClickHandler.
        /// </summary>
        public static void Click(GameObject target)
        {
            pendingEvents.Add(() => Input.mouseDown = true);
            Pointer<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
        }

        public static void PointerDown(GameObject target)
        {
            Pointer<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
        }

        public static void PointerUp(GameObject target)
        {
            Pointer<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
        }

        /// <summary>
        /// Drags from source and drops on target's position: begin, drag and end go to the handlers up from source.
        /// </summary>
        public static void Drag(GameObject source, GameObject target)
        {
            Pointer<IBeginDragHandler>(source, (h, e) => h.OnBeginDrag(e), false);
            pendingEvents.Add(() =>
            {
                Input.mousePosition = target.transform.position;
                Dispatch<IDragHandler>(source, h => h.OnDrag(new PointerEventData()));
                Dispatch<IEndDragHandler>(source, h => h.OnEndDrag(new PointerEventData()));
            });
        }

        /// <summary>
        /// Next frame, at the object's position: to what the pointer hits there, or straight to the object.
        /// </summary>
        private static void Pointer<T>(GameObject target, Action<T, PointerEventData> call, bool raycast = true)
        {
            pendingEvents.Add(() =>
            {
                Input.mousePosition = target.transform.position;
                Dispatch<T>(raycast ? Raycast(target) : target, h => call(h, new PointerEventData()));
            });
        }

        /// <summary>
        /// What the pointer at the object's position hits, as Unity's event system finds it: the topmost (last drawn)
        /// active raycast target, here every enabled Graphic, whose rect holds the position. The object's own children
        /// count as the object.
        /// </summary>
        private static GameObject Raycast(GameObject target)
        {
            Vector3 point = target.transform.position;
            GameObject hit = Hierarchy().LastOrDefault(g => g.activeInHierarchy && g.transform is RectTransform rect
                && g.components.Any(c => c is Graphic graphic && graphic.enabled) && Holds(rect, point));
            for (Transform t = hit?.transform; t is object; t = t.parent)
            {
                if (t == target.transform) return target;
            }
            return hit;
        }

        private static bool Holds(RectTransform rect, Vector3 point)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            float xMin = corners.Min(c => c.x), xMax = corners.Max(c => c.x), yMin = corners.Min(c => c.y), yMax = corners.Max(c => c.y);
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        /// <summary>
        /// The event goes to the first object, from target up through its parents, with an active and enabled
        /// handler; every handler there gets it.
        /// </summary>
        private static void Dispatch<T>(GameObject target, Action<T> call)
        {
            for (Transform t = target?.transform; t is object; t = t.parent)
            {
                List<T> handlers = t.gameObject.components.Where(c => c is T && !c.destroyed && t.gameObject.activeInHierarchy
                    && (!(c is Behaviour b) || b.enabled)).Cast<T>().ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) call(h);
                return;
            }
        }

        public static void PressGui(string label)
        {
            GUI.queuedPresses.Add(label);
        }

        public static void TypeGui(string text)
        {
            GUI.queuedText = text;
        }

        /// <summary>
        /// What is on screen as text: texts, buttons and sliders in hierarchy order, the dev window's
        /// contents from the last OnGUI, and the class and position of each object in the stage.
        /// </summary>
        public static string DescribeScreen(Transform stage)
        {
            var lines = new StringBuilder();
            foreach (GameObject g in Hierarchy().Where(x => x.activeInHierarchy))
            {
                foreach (Component c in g.components)
                {
                    if (c is Text text && text.enabled && !string.IsNullOrEmpty(text.text)) lines.AppendLine("Text " + g.name + ": " + text.text);
                    else if (c is Button button && button.enabled) lines.AppendLine("Button " + g.name + (button.interactable ? "" : " (disabled)"));
                    else if (c is Slider slider && slider.enabled) lines.AppendLine("Slider " + g.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
                }
            }
            foreach (string line in GUI.drawn) lines.AppendLine(line);
            for (int i = 0; stage is object && i < stage.childCount; i++)
            {
                GameObject child = stage.GetChild(i).gameObject;
                MonoBehaviour[] scripts = child.components.OfType<MonoBehaviour>().ToArray();
                MonoBehaviour script = scripts.FirstOrDefault(s => s.GetType().Assembly != typeof(Host).Assembly) ?? scripts.FirstOrDefault();
                if (!child.activeInHierarchy || script is null) continue;
                Vector3 p = child.transform.localPosition;
                lines.AppendLine("Stage " + script.GetType().Name + " (" + (int)Math.Round(p.x) + ", " + (int)Math.Round(p.y) + ")");
            }
            return lines.ToString();
        }

        /// <summary>
        /// Every object: roots in order, each depth-first by sibling order.
        /// </summary>
        internal static IEnumerable<GameObject> Hierarchy()
        {
            return rootTransforms.ToList().SelectMany(t => Subtree(t.gameObject));
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
            }
        }
    }
}
