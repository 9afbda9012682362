// Stand-in for the engine: the frame loop, object life cycle, coroutines, invokes, cloning and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    /// <summary>Engine-side types that advance once a frame (animations, movers).</summary>
    internal interface IFrameStep
    {
        void FrameStep(float dt);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yield it to wait until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done, endOfFrame;
        internal int frame;
        internal double wakeAt;
        internal Coroutine waitOn, waiter;
        internal object waitObj;
    }

    /// <summary>A scene load in progress.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is offered, and it is set when the deferred load finishes at the end of a
        /// frame; Unity's AsyncOperation also has progress, priority and allowSceneActivation, and
        /// an async load can span several frames.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    /// <summary>The host's side of the engine: runs frames, builds scenes, makes prefabs.</summary>
    public static class Engine
    {
        /// <summary>Seconds per frame.</summary>
        public static float DeltaTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> updaters = new List<Component>();
        static readonly List<Component> steppers = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static string pendingLoad;
        static AsyncOperation pendingOp;
        static bool dirty;
        internal static string levelName = "";
        internal static int levelIndex = -1;

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public float rate;
            public bool dead;
        }

        internal sealed class Messages
        {
            /// <summary>
            /// The frame loop calls only Start, Update and OnGUI from these each frame; unlike
            /// Unity, it never calls FixedUpdate or LateUpdate.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy;
        }

        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, PropertyInfo> doneProps = new Dictionary<Type, PropertyInfo>();
        static readonly Dictionary<Type, FieldInfo[]> copyFields = new Dictionary<Type, FieldInfo[]>();

        // ---- host calls ----

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Frame();
        }

        public static void Run(float seconds)
        {
            Step(Math.Max(1, (int)Math.Round(seconds / DeltaTime)));
        }

        /// <summary>Adds a scene; its build-order index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0)
                scenes[i] = new KeyValuePair<string, Action>(name, build);
            else
                scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Loads a scene now, as at the end of a frame.</summary>
        public static void LoadScene(string name)
        {
            RequestLoad(name);
            RunDestroys();
            DoLoad();
        }

        /// <summary>Marks a GameObject tree as an asset: not live, kept across loads; Instantiate makes live copies.</summary>
        public static T MakePrefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if ((object)go != null)
                MarkAsset(go);
            return obj;
        }

        /// <summary>Destroys every object at once and clears scenes, resources, invokes, coroutines and time.</summary>
        public static void Reset()
        {
            pendingLoad = null;
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && (object)g.tr.parentT == null)
                        DestroyTree(g);
                objects.RemoveAll(g => g.destroyed);
            }
            objects.Clear();
            updaters.Clear();
            steppers.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            Resources.Clear();
            DeltaTime = 1f / 60f;
            Time.Reset();
            levelName = "";
            levelIndex = -1;
            Application.Reset();
            Input.Reset();
            GUI.EndFrame();
        }

        // ---- frame ----

        static void Frame()
        {
            Time.Advance(DeltaTime);
            Compact();
            Component[] snap = updaters.ToArray();
            foreach (Component c in snap)
                if (!c.started && Runnable(c))
                {
                    c.started = true;
                    Send(Info(c).Start, c);
                }
            foreach (Component c in snap)
                if (Info(c).Update != null && c.started && Runnable(c))
                    Send(Info(c).Update, c);
            RunInvokes();
            RunCoroutines(false);
            float dt = Time.deltaTime;
            foreach (Component c in steppers.ToArray())
                if (Runnable(c))
                {
                    try
                    {
                        ((IFrameStep)c).FrameStep(dt);
                    }
                    catch (Exception e)
                    {
                        Report(e);
                    }
                }
            // Physics steps once per frame, after Update and the coroutines, with the frame's
            // scaled delta; Unity steps physics at a fixed timestep, zero or more times per frame,
            // before Update.
            Guard(() => Physics.Step(dt));
            foreach (Component c in snap)
                if (Info(c).OnGUI != null && c.started && Runnable(c))
                    Send(Info(c).OnGUI, c);
            RunCoroutines(true);
            Input.EndFrame();
            GUI.EndFrame();
            RunDestroys();
            if (pendingLoad != null)
                DoLoad();
        }

        static bool Runnable(Component c)
        {
            return !c.destroyed && c.awoken && !c.go.asset && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        static void Compact()
        {
            if (!dirty)
                return;
            dirty = false;
            objects.RemoveAll(g => g.destroyed);
            updaters.RemoveAll(c => c.destroyed);
            steppers.RemoveAll(c => c.destroyed);
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Report(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- messages ----

        static Messages Info(Component c)
        {
            return c.msgs ?? (c.msgs = Info(c.GetType()));
        }

        static Messages Info(Type t)
        {
            if (!messages.TryGetValue(t, out Messages m))
            {
                m = new Messages
                {
                    Awake = FindMethod(t, "Awake", 0),
                    OnEnable = FindMethod(t, "OnEnable", 0),
                    Start = FindMethod(t, "Start", 0),
                    Update = FindMethod(t, "Update", 0),
                    OnGUI = FindMethod(t, "OnGUI", 0),
                    OnDisable = FindMethod(t, "OnDisable", 0),
                    OnDestroy = FindMethod(t, "OnDestroy", 0)
                };
                messages[t] = m;
            }
            return m;
        }

        /// <summary>Instance method of that name with at most maxParams parameters, any access, most derived first.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            var key = (type, name, maxParams);
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxParams)
                    {
                        found = m;
                        if (m.GetParameters().Length == 0)
                            break;
                    }
            methods[key] = found;
            return found;
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return null;
        }

        static void Send(MethodInfo m, Component c)
        {
            if (m != null)
                Call(m, c, null);
        }

        /// <summary>Calls the method (0 or 1 parameter, any access) on every MonoBehaviour of go that has it.</summary>
        internal static void SendMessage(GameObject go, string method, object arg)
        {
            if (go == null)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                    continue;
                MethodInfo m = FindMethod(c.GetType(), method, 1);
                if (m != null)
                    Call(m, c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        // ---- life cycle ----

        static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabled; }

        /// <summary>A component was added to a GameObject.</summary>
        internal static void Added(Component c)
        {
            if (!c.go.IsLive)
                return;
            Register(c);
            GameObject go = c.go;
            if (!go.activeInHierarchy)
                return;
            Awake(c);
            if (!c.destroyed && go.activeInHierarchy && IsEnabled(c))
                Enable(c);
        }

        static void Register(Component c)
        {
            Messages m = Info(c);
            if (m.Start != null || m.Update != null || m.OnGUI != null)
                updaters.Add(c);
            if (c is IFrameStep)
                steppers.Add(c);
        }

        static void Awake(Component c)
        {
            c.awoken = true;
            Send(Info(c).Awake, c);
        }

        static void Enable(Component c)
        {
            if (c.enabledCalled)
                return;
            c.enabledCalled = true;
            Send(Info(c).OnEnable, c);
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled)
                return;
            c.enabledCalled = false;
            Send(Info(c).OnDisable, c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.go;
            if ((object)go == null || !go.IsLive || !b.awoken || !go.activeInHierarchy)
                return;
            if (b.enabled)
                Enable(b);
            else
                Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (!go.IsLive)
                return;
            if (now)
                Activate(go);
            else
                Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c.destroyed)
                    continue;
                if (!c.awoken)
                    Awake(c);
                if (!c.destroyed && go.activeInHierarchy && IsEnabled(c))
                    Enable(c);
            }
            foreach (Transform child in go.tr.children.ToArray())
                if (child.go.selfActive && go.activeInHierarchy)
                    Activate(child.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb)
                    StopCoroutines(mb, null);
            }
            foreach (Transform child in go.tr.children.ToArray())
                if (child.go.selfActive)
                    Deactivate(child.go);
        }

        internal static void MarkAsset(GameObject go)
        {
            go.asset = true;
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb)
                    StopCoroutines(mb, null);
            foreach (Transform child in go.tr.children)
                MarkAsset(child.go);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if ((object)go != null && go.asset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10 && destroys.Count > 0; pass++)
            {
                var due = new List<Object>();
                for (int i = destroys.Count - 1; i >= 0; i--)
                    if (destroys[i].Value <= Time.now + 1e-4)
                    {
                        due.Insert(0, destroys[i].Key);
                        destroys.RemoveAt(i);
                    }
                if (due.Count == 0)
                    return;
                foreach (Object o in due)
                    DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            dirty = true;
            if (o is GameObject g)
                DestroyTree(g);
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject.");
            else if (o is Component c)
            {
                if (!c.go.asset && c.go.activeInHierarchy)
                    Disable(c);
                Kill(c);
                c.go.components.Remove(c);
            }
            else
                o.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            dirty = true;
            if (!g.asset && g.activeInHierarchy)
                Deactivate(g);
            KillTree(g);
            Transform p = g.tr.parentT;
            if ((object)p != null)
                p.children.Remove(g.tr);
        }

        static void KillTree(GameObject g)
        {
            foreach (Transform child in g.tr.children.ToArray())
                KillTree(child.go);
            foreach (Component c in g.components.ToArray())
                Kill(c);
            g.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed)
                return;
            if (c.awoken && !c.go.asset)
                Send(Info(c).OnDestroy, c);
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            MethodInfo m = FindMethod(owner.GetType(), name, 0);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = owner, name = name, method = m, due = Time.now + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name))
                    e.dead = true;
        }

        static void RunInvokes()
        {
            if (invokes.Count == 0)
                return;
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.dead)
                    continue;
                if (e.owner.destroyed)
                {
                    e.dead = true;
                    continue;
                }
                if (Time.now + 1e-4 < e.due)
                    continue;
                if (e.rate > 0f)
                    e.due += e.rate;
                else
                    e.dead = true;
                Call(e.method, e.owner, null);
            }
            invokes.RemoveAll(e => e.dead);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
                return null;
            if (!owner.go.IsLive || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner) && (name == null || c.name == name))
                    c.done = true;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            if (c.done)
                return;
            c.waitOn = null;
            c.waitObj = null;
            c.endOfFrame = false;
            c.wakeAt = 0;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (c.done)
                return;
            if (!more)
            {
                c.done = true;
                Coroutine w = c.waiter;
                if (w != null && !w.done && ReferenceEquals(w.waitOn, c))
                    Advance(w);
                return;
            }
            c.frame = Time.frameCount;
            object y = c.routine.Current;
            if (y == null)
                return;
            if (y is WaitForSeconds ws)
                c.wakeAt = Time.now + ws.seconds;
            else if (y is WaitForEndOfFrame)
                c.endOfFrame = true;
            else if (y is Coroutine nested)
                WaitFor(c, nested);
            else if (y is IEnumerator e)
                WaitFor(c, StartCoroutine(c.owner, e, null));
            else if (DoneProp(y.GetType()) != null)
                c.waitObj = y;
        }

        static void WaitFor(Coroutine c, Coroutine nested)
        {
            c.waitOn = nested;
            if (nested != null && !nested.done)
                nested.waiter = c;
        }

        static PropertyInfo DoneProp(Type t)
        {
            if (!doneProps.TryGetValue(t, out PropertyInfo p))
            {
                p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if ((object)p != null && p.PropertyType != typeof(bool))
                    p = null;
                doneProps[t] = p;
            }
            return p;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            if (coroutines.Count == 0)
                return;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                    continue;
                if (endOfFrame)
                {
                    if (c.endOfFrame)
                        Advance(c);
                    continue;
                }
                if (c.endOfFrame || c.frame >= Time.frameCount)
                    continue;
                if (c.waitOn != null)
                {
                    if (!c.waitOn.done)
                        continue;
                }
                else if (c.waitObj != null)
                {
                    if (!(bool)DoneProp(c.waitObj.GetType()).GetValue(c.waitObj))
                        continue;
                }
                else if (Time.now + 1e-4 < c.wakeAt)
                    continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string name)
        {
            pendingLoad = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        internal static AsyncOperation RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: no scene is registered at that index.");
                return new AsyncOperation();
            }
            return RequestLoad(scenes[index].Key);
        }

        static void DoLoad()
        {
            string name = pendingLoad;
            AsyncOperation op = pendingOp;
            pendingLoad = null;
            pendingOp = null;
            if (name == null)
                return;
            foreach (GameObject g in objects.ToArray())
                if (g.IsLive && (object)g.tr.parentT == null && !g.keep)
                    DestroyTree(g);
            Compact();
            int index = scenes.FindIndex(s => s.Key == name);
            levelName = name;
            levelIndex = index;
            if (index < 0)
                Debug.Log("Scene '" + name + "' has no builder: loaded an empty scene.");
            else
                Guard(scenes[index].Value);
            if (op != null)
                op.isDone = true;
        }

        // ---- cloning ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                copy.OnAfterClone(original);
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, null, map, pairs);
            foreach (var p in pairs)
                if (!(p.Key is Transform))
                    CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
            foreach (var p in pairs)
                p.Value.OnAfterClone(p.Key);
            root.name = src.name + "(Clone)";
            root.tr.lp = position ?? src.tr.position;
            root.tr.lr = rotation ?? src.tr.rotation;
            foreach (var p in pairs)
                Register(p.Value);
            if (root.selfActive)
                Activate(root);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            dst.selfActive = src.selfActive;
            map[src] = dst;
            if (src.tr.GetType() != typeof(Transform))
                dst.AddComponent(src.tr.GetType());
            Transform t = dst.tr;
            t.lp = src.tr.lp;
            t.lr = src.tr.lr;
            t.ls = src.tr.ls;
            if ((object)parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            foreach (Component c in src.components)
            {
                Component n;
                if (c is Transform)
                    n = t;
                else
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = dst;
                    dst.components.Add(n);
                }
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.tr.children)
                CopyTree(child.go, t, map, pairs);
            return dst;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsToCopy(type))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        /// <summary>Fields a copy takes: all of engine types below Component, public or [SerializeField] ones of the rest.</summary>
        static FieldInfo[] FieldsToCopy(Type type)
        {
            if (copyFields.TryGetValue(type, out FieldInfo[] result))
                return result;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral)
                        continue;
                    if (t.Assembly == typeof(Engine).Assembly)
                        list.Add(f);
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && Serializable(f.FieldType))
                        list.Add(f);
                }
            result = list.ToArray();
            copyFields[type] = result;
            return result;
        }

        static bool IsSystem(Type t)
        {
            return t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System");
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer)
                return false;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Engine).Assembly)
                return true;
            return !IsSystem(t) && t.IsSerializable;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out object r) ? r : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10)
                return v;
            if (v is Array a)
            {
                if (a.Rank != 1)
                    return v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                    nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsValueType || v is Delegate)
                return v;
            if (t.Assembly == typeof(Engine).Assembly || (!IsSystem(t) && t.IsSerializable))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return v;
        }
    }

    /// <summary>Frame time, advanced by the engine's frame loop.</summary>
    public static class Time
    {
        internal static double now, real;

        /// <summary>
        /// Every frame lasts exactly DeltaTime scaled by timeScale, so deltaTime is the same each
        /// frame; Unity measures the real time the previous frame took.
        /// </summary>
        public static float deltaTime { get { return Engine.DeltaTime * timeScale; } }
        public static float time { get { return (float)now; } }
        /// <summary>
        /// Advances by the unscaled DeltaTime each frame rather than by wall-clock time as in
        /// Unity, so a run that steps no frames reports no real time passing.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            now += dt * timeScale;
            real += dt;
        }

        internal static void Reset()
        {
            now = 0;
            real = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub; Unity returns true only when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return true; } }

        /// <summary>
        /// Starts as English and changes only through SetSystemLanguage; Unity reads the operating
        /// system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; private set; } = SystemLanguage.English;

        /// <summary>Host: the device language.</summary>
        public static void SetSystemLanguage(SystemLanguage language) { systemLanguage = language; }

        /// <summary>
        /// Stays -1 until the first scene load; in Unity, a scene is always loaded when the player
        /// starts, so the index is never -1 there.
        /// </summary>
        public static int loadedLevel { get { return Engine.levelIndex; } }

        public static string loadedLevelName { get { return Engine.levelName; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }

        public static void Quit() { }

        /// <summary>
        /// Does nothing here; Unity opens the URL with the system's default handler, such as a
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { }

        internal static void Reset()
        {
            systemLanguage = SystemLanguage.English;
        }
    }

    /// <summary>Assets the host registered under a path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host: makes an asset loadable; a GameObject becomes a prefab.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
                Engine.MakePrefab(go);
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            // Only assets registered through Register can be found; Unity loads assets from the
            // project's Resources folders by path.
            return assets.TryGetValue(path, out Object a) && a ? a : null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object a = Load(path);
            return a != null && systemTypeInstance.IsInstanceOfType(a) ? a : null;
        }

        internal static void Clear() { assets.Clear(); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Carries only the scene name; Unity's Scene also has a build index, a path, a loaded flag and
    /// root objects.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName }; }
    }
}
