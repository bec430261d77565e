// Stand-in for the Unity player loop (engine not available here): the host-facing API that builds and runs the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static bool loading;
        internal static int frame;
        internal static string[] layers = new string[0];
        static long nextSeq;
        static readonly Dictionary<string, int> scriptOrder = new Dictionary<string, int>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();
        static HashSet<long> touching = new HashSet<long>();

        sealed class InvokeTimer { public MonoBehaviour owner; public string method; public double due; public long seq; }

        /// <summary>Exceptions thrown by script messages, coroutines, invokes and clicks since the last Reset.</summary>
        public static int ErrorCount { get; private set; }
        public static Exception LastError { get; private set; }
        /// <summary>Debug.Log output goes to stderr only when this is true.</summary>
        public static bool LogToStderr;
        /// <summary>The last address given to Application.OpenURL.</summary>
        public static string LastOpenedUrl { get; internal set; }

        public static IReadOnlyList<GameObject> AllObjects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (var g in objects) if (!g.isPrefab && !g.destroyed) list.Add(g);
                return list;
            }
        }

        // ---------------- host API ----------------

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            touching.Clear();
            loading = false;
            frame = 0;
            Time.scaledTime = 0;
            Time.unscaledTotal = 0;
            Time.timeScale = 1f;
            Time.scaledDelta = FrameTime;
            scriptOrder.Clear();
            layers = new string[0];
            Input.pressed.Clear();
            Input.down.Clear();
            PlayerPrefs.DropCache();
            ErrorCount = 0;
            LastError = null;
            LastOpenedUrl = null;
        }

        public static void SetScriptOrder(params string[] typeNames)
        {
            scriptOrder.Clear();
            for (int i = 0; i < typeNames.Length; i++) scriptOrder[typeNames[i]] = i;
        }

        public static void SetLayers(params string[] layerNamesByIndex) { layers = (string[])layerNamesByIndex.Clone(); }

        public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }

        public static void SetPrefsPath(string path) { PlayerPrefs.SetPath(path); }

        public static void BeginLoad() { loading = true; }

        /// <summary>
        /// Components added or activated while loading get Awake and OnEnable only here, sorted by
        /// script order, after those sitting under inactive objects are switched off.
        /// </summary>
        public static void EndLoad()
        {
            loading = false;
            foreach (var c in components.ToArray())
                if (!c.destroyed && c.activeState && !c.go.activeInHierarchy) DeactivateComponent(c);
            var list = new List<Component>();
            foreach (var c in components) if (!c.destroyed && c.go.activeInHierarchy) list.Add(c);
            SortByOrder(list);
            foreach (var c in list)
                if (!c.destroyed && c.go.activeInHierarchy) ActivateComponent(c);
        }

        /// <summary>
        /// Marked objects lose their coroutines and their active and enabled state, so Step does
        /// not start or update them, and AllObjects leaves them out; they serve as sources for
        /// Instantiate.
        /// </summary>
        public static void MakePrefab(GameObject root)
        {
            var all = new List<GameObject>();
            CollectTree(root, all);
            foreach (var g in all)
            {
                g.isPrefab = true;
                foreach (var c in g.components)
                {
                    if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    c.activeState = false;
                    c.enabledState = false;
                }
            }
        }

        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        public static void Run(float seconds)
        {
            // With the 1e-4 margin, Run(1) takes exactly 30 steps even if the float division gives
            // a hair over 30; Run(0.05) takes ceil(1.5) = 2 steps, so time always moves in whole
            // frames.
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        /// <summary>
        /// Runs one fixed FrameTime frame: Start, Update, coroutines resumed by yield null or
        /// WaitForSeconds, Invoke timers, trigger checks, end-of-frame coroutines, then pending
        /// destroys; there is no FixedUpdate or LateUpdate pass as in Unity, and a key given to
        /// PressKey shows in GetKeyDown during the next Step only.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.scaledDelta = FrameTime * Time.timeScale;
            Time.scaledTime += Time.scaledDelta;
            Time.unscaledTotal += FrameTime;
            var tmp = Input.down; Input.down = Input.pressed; Input.pressed = tmp; Input.pressed.Clear();

            // Start for scripts that have not started yet (new ones created in a Start get theirs too).
            for (int round = 0; round < 10; round++)
            {
                var toStart = new List<Component>();
                foreach (var c in components)
                    if (c is MonoBehaviour && c.enabledState && !c.started && !c.destroyed) toStart.Add(c);
                // After 10 rounds, any scripts still not started wait for the next Step.
                if (toStart.Count == 0) break;
                SortByOrder(toStart);
                foreach (var c in toStart)
                {
                    if (c.destroyed || !c.enabledState || c.started) continue;
                    c.started = true;
                    var r = Send(c, "Start");
                    if (r is IEnumerator e && !c.destroyed && c.go.activeInHierarchy) StartCoroutine((MonoBehaviour)c, e, null);
                }
            }

            // Update in script order.
            var toUpdate = new List<Component>();
            foreach (var c in components)
                if (c is MonoBehaviour && c.started && FindMethod(c.GetType(), "Update", 0) != null) toUpdate.Add(c);
            SortByOrder(toUpdate);
            foreach (var c in toUpdate)
                if (!c.destroyed && c.enabledState) Send(c, "Update");

            RunCoroutines(false);
            RunInvokes();
            CheckTriggers();
            RunCoroutines(true);
            FlushDestroy();
            Input.down.Clear();
        }

        public static bool CanClick(Selectable s)
        {
            if (Object.IsNull(s) || !s.go.activeInHierarchy || !s.enabled || !s.interactable) return false;
            bool nearestCanvas = true;
            // Checks only flags up the hierarchy, never position, overlap or a raycast as Unity's
            // EventSystem does; every CanvasGroup up to the root counts, where Unity stops at a
            // group that ignores its parent groups.
            for (var t = s.transform; t != null; t = t.parentTf)
            {
                foreach (var c in t.go.components)
                    if (c is CanvasGroup g && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
                var canvas = t.go.GetComponent<Canvas>();
                if (canvas != null)
                {
                    if (!canvas.enabled) return false;
                    if (nearestCanvas)
                    {
                        var raycaster = t.go.GetComponent<GraphicRaycaster>();
                        if (raycaster != null && !raycaster.enabled) return false;
                        nearestCanvas = false;
                    }
                }
            }
            return true;
        }

        public static bool Click(Button b)
        {
            if (!CanClick(b)) return false;
            // Invokes onClick directly, with no pointer events, transition or submit; exceptions
            // are counted, not thrown to the host.
            try { b.onClick.Invoke(); }
            catch (Exception e) { ReportError(e, typeof(Button), "onClick"); }
            return true;
        }

        public static bool ClickToggle(Toggle t)
        {
            if (!CanClick(t)) return false;
            try { t.isOn = !t.isOn; }
            catch (Exception e) { ReportError(e, typeof(Toggle), "onValueChanged"); }
            return true;
        }

        public static bool TypeText(InputField f, string text)
        {
            if (!CanClick(f)) return false;
            try
            {
                f.text = text;
                f.onEndEdit.Invoke(f.text);
            }
            catch (Exception e) { ReportError(e, typeof(InputField), "onEndEdit"); }
            return true;
        }

        public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        public static void SendApplicationQuit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, params object[] args)
        {
            var list = new List<Component>();
            foreach (var c in components) if (c is MonoBehaviour && c.activeState && !c.destroyed) list.Add(c);
            SortByOrder(list);
            foreach (var c in list) if (!c.destroyed) Send(c, message, args);
        }

        // ---------------- errors and messages ----------------

        internal static void ReportError(Exception e, Type type, string method)
        {
            // Always printed to stderr, whatever LogToStderr says.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ErrorCount++;
            LastError = e;
            Console.Error.WriteLine("Exception in " + type.Name + "." + method + ": " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e.StackTrace);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var found)) return found;
            MethodInfo result = null;
            for (var t = type; t != null && result == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { result = m; break; }
            methodCache[key] = result;
            return result;
        }

        internal static object Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ReportError(e.InnerException ?? e, c.GetType(), name); }
            catch (ArgumentException e) { ReportError(e, c.GetType(), name); }
            return null;
        }

        static int OrderOf(Component c)
        {
            var t = c.GetType();
            if (scriptOrder.TryGetValue(t.Name, out var i)) return i;
            if (t.FullName != null && scriptOrder.TryGetValue(t.FullName, out i)) return i;
            // Types not named in SetScriptOrder go after every named one, ties broken by creation
            // order, unlike Unity, where unlisted scripts run at the default order between
            // negative and positive entries.
            return int.MaxValue;
        }

        static void SortByOrder(List<Component> list)
        {
            if (scriptOrder.Count == 0) { list.Sort((a, b) => a.seq.CompareTo(b.seq)); return; }
            list.Sort((a, b) =>
            {
                int r = OrderOf(a).CompareTo(OrderOf(b));
                return r != 0 ? r : a.seq.CompareTo(b.seq);
            });
        }

        // ---------------- objects, components, activation ----------------

        internal static void RegisterObject(GameObject g) { objects.Add(g); }

        internal static Component AttachComponent(GameObject g, Component c, bool activate)
        {
            c.go = g;
            c.seq = ++nextSeq;
            if (c is Transform t) g.tf = t;
            g.components.Add(c);
            components.Add(c);
            if (activate && !loading && g.activeInHierarchy) ActivateComponent(c);
            return c;
        }

        internal static RectTransform MakeRectTransform(GameObject g)
        {
            var old = g.tf;
            if (old is RectTransform r) return r;
            var rt = new RectTransform();
            rt.go = g;
            rt.seq = old.seq;
            rt.CopyFrom(old);
            rt.awoken = old.awoken;
            rt.activeState = old.activeState;
            rt.parentTf = old.parentTf;
            if (old.parentTf != null) old.parentTf.children[old.parentTf.children.IndexOf(old)] = rt;
            foreach (var child in old.children) { child.parentTf = rt; rt.children.Add(child); }
            old.children.Clear();
            g.components[g.components.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            old.destroyed = true;
            g.tf = rt;
            return rt;
        }

        internal static void ActivateComponent(Component c)
        {
            if (c.destroyed || c.activeState) return;
            c.activeState = true;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Send(c, "Awake");
            }
            if (c.destroyed || !c.activeState) return;
            if (c is Behaviour b && b.isEnabled && !c.enabledState)
            {
                c.enabledState = true;
                if (c is MonoBehaviour) Send(c, "OnEnable");
            }
            if (!c.destroyed && c.activeState) c.EngineActiveChanged(true);
        }

        static void DeactivateComponent(Component c)
        {
            if (!c.activeState) return;
            c.activeState = false;
            if (c.enabledState)
            {
                c.enabledState = false;
                if (c is MonoBehaviour) Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            c.EngineActiveChanged(false);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.activeState) return;
            if (b.isEnabled && !b.enabledState)
            {
                b.enabledState = true;
                if (b is MonoBehaviour) Send(b, "OnEnable");
            }
            else if (!b.isEnabled && b.enabledState)
            {
                b.enabledState = false;
                if (b is MonoBehaviour) Send(b, "OnDisable");
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.selfActive == value) return;
            bool before = g.activeInHierarchy;
            g.selfActive = value;
            bool after = g.activeInHierarchy;
            if (before != after && !loading) ActiveChanged(g, after);
        }

        static void ActiveChanged(GameObject g, bool nowActive)
        {
            var list = new List<Component>();
            CollectActiveComponents(g, list);
            if (nowActive)
            {
                SortByOrder(list);
                foreach (var c in list)
                    if (!c.destroyed && c.go.activeInHierarchy) ActivateComponent(c);
            }
            else
            {
                foreach (var c in list)
                    if (!c.destroyed && !c.go.activeInHierarchy) DeactivateComponent(c);
            }
        }

        static void CollectActiveComponents(GameObject g, List<Component> list)
        {
            list.AddRange(g.components);
            foreach (var child in g.tf.children)
                if (child.go.selfActive) CollectActiveComponents(child.go, list);
        }

        static void CollectTree(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (var child in g.tf.children) CollectTree(child.go, list);
        }

        internal static void Reparent(Transform t, Transform p, bool worldPositionStays)
        {
            if (t.parentTf == p) return;
            var g = t.go;
            bool before = g.activeInHierarchy;
            var worldPos = t.position;
            var worldRot = t.rotation;
            if (t.parentTf != null) t.parentTf.children.Remove(t);
            t.parentTf = p;
            if (p != null) p.children.Add(t);
            // Only position and rotation are kept, not world scale, which Unity's SetParent also
            // keeps.
            if (worldPositionStays)
            {
                t.position = worldPos;
                t.rotation = worldRot;
            }
            bool after = g.activeInHierarchy;
            if (before != after && !loading) ActiveChanged(g, after);
        }

        // ---------------- Instantiate ----------------

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component comp) src = comp.go;
            // Unity can clone any Object, such as a ScriptableObject; here only GameObjects and
            // Components can be cloned.
            if (src == null) throw new ArgumentException("Instantiate: only GameObjects and Components can be cloned here.");

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = CloneTree(src, map, pairs);
            clone.name = src.name + "(Clone)";
            bool rootActive = src.selfActive;
            clone.selfActive = false;
            foreach (var pair in pairs) CopyComponentFields(pair.Key, pair.Value, map);
            if (parent != null) Reparent(clone.tf, parent, worldStays);
            if (position.HasValue) clone.tf.position = position.Value;
            if (rotation.HasValue) clone.tf.rotation = rotation.Value;
            clone.selfActive = rootActive;
            if (!loading && clone.activeInHierarchy) ActiveChanged(clone, true);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, src.tf is RectTransform, false);
            g.tag = src.tag;
            g.layer = src.layer;
            g.selfActive = src.selfActive;
            g.tf.CopyFrom(src.tf);
            map[src] = g;
            map[src.tf] = g.tf;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = AttachComponent(g, (Component)Activator.CreateInstance(c.GetType(), true), false);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in src.tf.children)
            {
                var cg = CloneTree(child.go, map, pairs);
                cg.tf.parentTf = g.tf;
                g.tf.children.Add(cg.tf);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> componentFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> plainFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainValue = new Dictionary<Type, bool>();

        static FieldInfo[] FieldsBelow(Type type, Dictionary<Type, FieldInfo[]> cache, bool engineBase)
        {
            if (cache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (engineBase && (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object))) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    list.Add(f);
            }
            fields = list.ToArray();
            cache[type] = fields;
            return fields;
        }

        static void CopyComponentFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).isEnabled = sb.isEnabled;
            // Every instance field below the engine base classes is copied, private and
            // NonSerialized ones too, where Unity's Instantiate copies only serialized fields and
            // leaves the others at their initial values.
            foreach (var f in FieldsBelow(src.GetType(), componentFields, true))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            if (plainValue.TryGetValue(t, out var plain)) return plain;
            plainValue[t] = true;
            plain = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!IsPlain(f.FieldType)) { plain = false; break; }
            plainValue[t] = plain;
            return plain;
        }

        static bool IsSystemType(Type t)
        {
            var n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard";
        }

        // Object references inside the clone go to their counterparts; arrays and Lists are copied
        // with their elements mapped; [Serializable] classes and structs of the scripts are copied
        // field by field (as Unity serializes them); other values are shared.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (IsPlain(t)) return v;
            // A delegate whose target lies inside the cloned tree is pointed at that target's
            // clone; Unity does not serialize plain delegates at all.
            if (v is Delegate d) return Rebind(d, map);
            if (!t.IsValueType && map.TryGetValue(v, out var done)) return done;
            if (t.IsArray)
            {
                var a = (Array)v;
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)v;
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var x in l) nl.Add(CopyValue(x, map));
                return nl;
            }
            // Dictionaries, HashSets and other framework objects are shared with the original,
            // rather than left to the clone's own field initializer as in Unity.
            if (IsSystemType(t)) return v;
            if (t.IsValueType)
            {
                foreach (var f in FieldsBelow(t, plainFields, false)) f.SetValue(v, CopyValue(f.GetValue(v), map));
                return v;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                foreach (var f in FieldsBelow(t, plainFields, false)) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            var list = d.GetInvocationList();
            if (list.Length > 1)
            {
                Delegate r = null;
                foreach (var x in list) r = Delegate.Combine(r, Rebind(x, map));
                return r;
            }
            if (d.Target is Object o && map.TryGetValue(o, out var target))
                return Delegate.CreateDelegate(d.GetType(), target, d.Method);
            return d;
        }

        // ---------------- Destroy ----------------

        internal static void Destroy(Object o, float t)
        {
            if (Object.IsNull(o)) return;
            if (t > 0f) delayedDestroy.Add(new KeyValuePair<Object, double>(o, Time.scaledTime + t));
            else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        static void FlushDestroy()
        {
            for (int i = delayedDestroy.Count - 1; i >= 0; i--)
                if (delayedDestroy[i].Value <= Time.scaledTime + 1e-6)
                {
                    if (!pendingDestroy.Contains(delayedDestroy[i].Key)) pendingDestroy.Add(delayedDestroy[i].Key);
                    delayedDestroy.RemoveAt(i);
                }
            // Destroys queued by OnDisable or OnDestroy are handled in further rounds of the same
            // flush, at most 10 rounds.
            for (int round = 0; round < 10 && pendingDestroy.Count > 0; round++)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                CollectTree(g, all);
                var comps = new List<Component>();
                foreach (var x in all) comps.AddRange(x.components);
                foreach (var c in comps)
                    if (c.enabledState) { c.enabledState = false; if (c is MonoBehaviour) Send(c, "OnDisable"); }
                foreach (var c in comps)
                    if (c.awoken && c.activeState && c is MonoBehaviour) Send(c, "OnDestroy");
                if (g.tf.parentTf != null) g.tf.parentTf.children.Remove(g.tf);
                g.tf.parentTf = null;
                foreach (var x in all) x.destroyed = true;
                foreach (var c in comps) { c.destroyed = true; c.activeState = false; if (c is MonoBehaviour mb) StopCoroutines(mb, y => true); }
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently skipped, where Unity refuses it with an
                // error.
                if (c is Transform) return;
                if (c.enabledState) { c.enabledState = false; if (c is MonoBehaviour) Send(c, "OnDisable"); }
                if (c.awoken && c.activeState && c is MonoBehaviour) Send(c, "OnDestroy");
                c.destroyed = true;
                c.activeState = false;
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, y => true);
            }
            else o.destroyed = true;
        }

        // ---------------- coroutines and Invoke ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)owner && !c.done && match(c)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    // Coroutines waiting on this one go on at once.
                    foreach (var waiter in coroutines.ToArray())
                        if (waiter.waitFor == c && !waiter.done) { waiter.waitFor = null; Advance(waiter); }
                    return;
                }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    ReportError(e, c.owner.GetType(), c.methodName ?? top.GetType().Name);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                c.resumeFrame = frame + 1;
                c.resumeTime = 0;
                if (y == null) return;
                if (y is WaitForSeconds w) { c.resumeTime = Time.scaledTime + w.seconds; return; }
                if (y is WaitForEndOfFrame) { c.endOfFrame = true; return; }
                if (y is Coroutine other)
                {
                    if (other.done) continue;
                    c.waitFor = other;
                    return;
                }
                if (y is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting) continue;
                    c.custom = cy;
                    return;
                }
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFramePass)
        {
            if (endOfFramePass) return c.endOfFrame;
            if (c.endOfFrame) return false;
            if (c.waitFor != null) return c.waitFor.done;
            if (c.custom != null) return !c.custom.keepWaiting;
            return frame >= c.resumeFrame && Time.scaledTime + 1e-6 >= c.resumeTime;
        }

        static void RunCoroutines(bool endOfFramePass)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                try { ready = Ready(c, endOfFramePass); }
                catch (Exception e) { ReportError(e, c.owner.GetType(), "keepWaiting"); c.done = true; continue; }
                if (!ready) continue;
                c.endOfFrame = false;
                c.waitFor = null;
                c.custom = null;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeTimer { owner = owner, method = method, due = Time.scaledTime + delay, seq = ++nextSeq });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var i in invokes) if (i.owner == (object)owner && i.method == method) return true;
            return false;
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.due <= Time.scaledTime + 1e-6);
            if (due.Count == 0) return;
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (var i in due)
            {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                if (FindMethod(i.owner.GetType(), i.method, 0) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    continue;
                }
                Send(i.owner, i.method);
            }
        }

        // ---------------- 2D triggers ----------------

        internal static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (var c in components)
                if (c is Collider2D col && !c.destroyed && col.isEnabled && c.go.activeInHierarchy) list.Add(col);
            return list;
        }

        /// <summary>
        /// Only OnTriggerEnter2D is sent, checked each Step after Update and Invoke by overlap of
        /// world bounds; there is no Stay or Exit message, no Rigidbody2D is needed and layers are
        /// not filtered, unlike Unity.
        /// </summary>
        static void CheckTriggers()
        {
            var cols = LiveColliders();
            var now = new HashSet<long>();
            var enters = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.go == (object)b.go) continue;
                    if (!a.WorldBounds().Overlaps(b.WorldBounds())) continue;
                    int lo = Math.Min(a.instanceId, b.instanceId), hi = Math.Max(a.instanceId, b.instanceId);
                    // Both ids are packed into one long, smaller first, so each pair has one key
                    // whichever order the colliders come in; a pair still overlapping from the
                    // last Step gets no new enter.
                    long key = ((long)lo << 32) | (uint)hi;
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            touching = now;
            foreach (var p in enters)
            {
                SendTrigger(p.Key.go, p.Value);
                SendTrigger(p.Value.go, p.Key);
            }
        }

        static void SendTrigger(GameObject g, Collider2D other)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && c.activeState) Send(c, "OnTriggerEnter2D", other);
        }
    }
}
