// Stand-in for the Unity engine's player loop (not the engine): the frame entry the host calls, object
// activation and destruction, the blank placeholders that take the place of scene data, and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Exceptions the scripts threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>Called with each blank placeholder made for a field, so the host can give it what scene data would.</summary>
        public static Action<GameObject> PlaceholderMade;

        /// <summary>Makes Application.internetReachability report NotReachable.</summary>
        public static bool Offline;

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return objects.Where(o => !o.destroyed).ToArray();
        }

        internal static void Report(Exception e, Component on = null)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + (on == null ? "" : " (on " + Path(on.transform) + ")")
                + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection")).Take(8)));
        }

        static string Path(Transform t) { return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name; }

        /// <summary>Destroys every object and starts time, input and PlayerPrefs afresh (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            pendingDestroy.Clear();
            started.Clear();
            coroutines.Clear();
            Errors.Clear();
            QuitRequested = false;
            Offline = false;
            Time.ResetClock();
            Input.Clear();
            Physics2D.Clear();
            Resources.ClearCache();
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// Loads a scene: every root is made active first, then every component is filled and woken, so that
        /// a script's Awake finds the others as it would in a loaded scene.
        /// </summary>
        public static void LoadScene(params GameObject[] roots)
        {
            foreach (GameObject root in roots) root.activeSelfFlag = true;
            foreach (GameObject root in roots)
                foreach (Component c in Tree(root).SelectMany(g => g.components).ToArray())
                    FillPlaceholders(c);
            foreach (GameObject root in roots)
                if (root.activeInHierarchy) Activate(root);
        }

        /// <summary>Runs one frame of 1/60 s game time.</summary>
        public static void RunFrame()
        {
            Time.Advance();
            foreach (Behaviour b in LiveBehaviours())
            {
                if (started.Contains(b) || !b.enabled || !b.gameObject.activeInHierarchy || b.destroyed) continue;
                started.Add(b);
                Messages.Call(b, "Start");
            }
            // Physics steps once per frame with the frame's deltaTime, whereas Unity steps it on
            // its fixed 0.02 s timestep. FixedUpdate and LateUpdate, which Unity also sends, are
            // never sent here.
            Physics2D.Step(Time.deltaTime);
            foreach (Behaviour b in LiveBehaviours())
                if (b.enabled && started.Contains(b) && b.gameObject.activeInHierarchy && !b.destroyed)
                    Messages.Call(b, "Update");
            Animation.StepAll(Time.deltaTime);
            RunCoroutines(false);
            RunCoroutines(true);
            Input.EndFrame();
            FlushDestroy();
        }

        /// <summary>Runs frames for this much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
            for (int i = 0; i < frames && !QuitRequested; ++i) RunFrame();
        }

        /// <summary>Sends a message (e.g. OnApplicationPause) to every live active component.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour b in LiveBehaviours())
                if (b.gameObject.activeInHierarchy && !b.destroyed) Messages.Call(b, message, args);
        }

        /// <summary>The live active components of a type, in scene order.</summary>
        public static List<T> Find<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) list.Add(t);
            return list;
        }

        static Behaviour[] LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Behaviour b && c.awoken) list.Add(b);
            return list.ToArray();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready(endOfFrame)) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject))
                    yield return g;
        }

        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            Transform[] kids = g.transform.children.ToArray();
            foreach (Component c in g.components.ToArray())
            {
                if (!c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled) Enable(b);
            }
            foreach (Transform child in kids)
                if (!child.destroyed && child.gameObject.activeSelfFlag && child.parent == g.transform) Activate(child.gameObject);
        }

        /// <summary>Disables what was active under go; a change given (SetActive(false)) is made first, as OnDisable sees it made.</summary>
        internal static void Deactivate(GameObject go, Action change = null)
        {
            GameObject[] active = Tree(go).Where(g => g.activeInHierarchy).ToArray();
            change?.Invoke();
            foreach (GameObject g in active)
            {
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b && c.awoken && b.enabled) Disable(b);
            }
            foreach (Coroutine co in coroutines)
                if (IsUnder(co.owner.transform, go.transform)) co.done = true;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
                if (t == root) return true;
            return false;
        }

        internal static void Wake(Component c)
        {
            if (c.awoken) return;
            List<GameObject> made = FillPlaceholders(c);
            c.awoken = true;
            Messages.Call(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Enable(b);
            foreach (GameObject p in made)
                if (p.transform.parent == c.transform) Activate(p);
        }

        /// <summary>A new component wakes at once on an active object; on an inactive placeholder it gets its own placeholders now.</summary>
        internal static void Added(Component c)
        {
            if (c.gameObject.activeInHierarchy) Wake(c);
            else if (c.gameObject.isPlaceholder) FillPlaceholders(c);
        }

        internal static void Enable(Behaviour b) { Messages.Call(b, "OnEnable"); }
        internal static void Disable(Behaviour b) { Messages.Call(b, "OnDisable"); }

        internal static void DestroyObject(GameObject go)
        {
            if (go == null || go.isAsset) return;
            if (!pendingDestroy.Contains(go)) pendingDestroy.Add(go);
        }

        static void FlushDestroy()
        {
            foreach (GameObject go in pendingDestroy.ToArray()) DestroyNow(go);
            pendingDestroy.Clear();
        }

        /// <summary>Destroys what scripts asked to destroy since the last frame (the host calls it after a command).</summary>
        public static void EndCommand() { FlushDestroy(); }

        /// <summary>
        /// Unity calls OnDestroy on every script of a destroyed object that has woken. This stub
        /// sends none and only sends OnDisable through Deactivate.
        /// </summary>
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (GameObject g in Tree(go).ToArray())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        // ---- placeholders in place of scene data

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        /// <summary>A placeholder of a type that the owner or one of its parents already carries is left null (no endless nesting).</summary>
        static bool InChain(GameObject go, Type type)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c.GetType() == type)) return true;
            return false;
        }

        /// <summary>
        /// Unity leaves an unassigned object reference null. Here, a null GameObject, Transform or
        /// concrete component field instead gets a blank child object named after the field,
        /// holding a new component of the field's type, up to 12 levels deep.
        /// </summary>
        static List<GameObject> FillPlaceholders(Component c)
        {
            List<GameObject> made = new List<GameObject>();
            int depth = c.gameObject.placeholderDepth + 1;
            if (!(c is MonoBehaviour) || depth > 12) return made;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) == null && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                if (ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)) continue;
                if ((f.GetValue(c) as Object) != null || InChain(c.gameObject, ft)) continue;
                GameObject go = new GameObject(f.Name);
                go.isPlaceholder = true;
                go.placeholderDepth = depth;
                go.transform.parentTransform = c.transform;
                c.transform.children.Add(go.transform);
                made.Add(go);
                PlaceholderMade?.Invoke(go);
                object value = go;
                if (ft == typeof(Transform) || ft == typeof(RectTransform)) value = go.transform;
                else if (ft != typeof(GameObject))
                {
                    Component added = (Component)Activator.CreateInstance(ft);
                    added.owner = go;
                    go.components.Add(added);
                    FillPlaceholders(added);
                    value = added;
                }
                f.SetValue(c, value);
            }
            return made;
        }
    }

    /// <summary>Instantiate: copies a hierarchy with its components and field values; references into the copy point into the copy.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, (Component)pair.Value, map);
            copy.name = original.name + "(Clone)";
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.tag = src.tag;
            dst.isPlaceholder = src.isPlaceholder;
            dst.placeholderDepth = src.placeholderDepth;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            ((RectTransform)dst.transform).rect = ((RectTransform)src.transform).rect;
            if (parent != null)
            {
                dst.transform.parentTransform = parent;
                parent.children.Add(dst.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.owner = dst;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
                CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineField = f.DeclaringType.Assembly == typeof(Object).Assembly;
                    if (f.IsInitOnly || f.IsLiteral || !engineField && !Engine.IsSerialized(f)) continue;
                    object value = f.GetValue(src);
                    // Listeners added at run time and animation play states are not copied.
                    if (value is Events.UnityEvent || value is AnimationState) value = Activator.CreateInstance(value.GetType());
                    else if (value is List<AnimationState> states)
                        value = states.Select(a => new AnimationState { name = a.name, clip = a.clip, speed = a.speed }).ToList();
                    else value = Remap(value, map);
                    f.SetValue(dst, value);
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped) ? mapped : value;
            if (value is Array arr)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; ++i) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // An instance of any other class is shared between the original and the copy, whereas
            // Unity's Instantiate gives the copy its own copy of each serializable class field.
            return value;
        }
    }
}
