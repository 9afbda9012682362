// Stand-in for the engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
    public class Object
    {
        string ownName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return ownName; }
            set { ownName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn)
                return true;
            if (an)
                return b.destroyed;
            if (bn)
                return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// ToString gives the bare name here, while Unity appends the type in parentheses, as in
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>Called on each cloned object after its fields were copied and remapped.</summary>
        protected internal virtual void OnAfterClone(Object source) { }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        /// <summary>
        /// Any object is kept here, child or root, while Unity only keeps root GameObjects or
        /// components on them and logs a warning otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null)
                go.keep = true;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }

        /// <summary>First component of type T on a live, active object.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t in LiveComponents<T>())
                return t;
            return null;
        }

        /// <summary>Every component of type T on live, active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(LiveComponents<T>()).ToArray();
        }

        /// <summary>
        /// Only components are yielded, so asking for GameObject finds nothing here, whereas
        /// Unity's FindObjectsOfType&lt;GameObject&gt; returns the active GameObjects.
        /// </summary>
        static IEnumerable<T> LiveComponents<T>() where T : Object
        {
            List<GameObject> all = Engine.objects;
            for (int i = 0; i < all.Count; i++)
            {
                GameObject go = all[i];
                if (!go.IsLive || !go.activeInHierarchy)
                    continue;
                List<Component> cs = go.components;
                for (int j = 0; j < cs.Count; j++)
                    if (cs[j] is T t)
                        yield return t;
            }
        }
    }

    /// <summary>An object in the scene: a transform and its components.</summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool asset;
        internal bool keep;

        /// <summary>
        /// The layer takes any int here, where Unity logs an error for a value outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            Engine.objects.Add(this);
        }

        internal bool IsLive { get { return !destroyed && !asset; } }

        public Transform transform { get { return tr; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; (object)t != null; t = t.parentT)
                    if (!t.go.selfActive)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value)
                return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was != now)
                Engine.ActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return ReplaceTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        /// <summary>A RectTransform takes the place of the plain Transform.</summary>
        Transform ReplaceTransform(Type type)
        {
            if (tr.GetType() == type)
                return tr;
            var nt = (Transform)Activator.CreateInstance(type, true);
            nt.go = this;
            nt.lp = tr.lp;
            nt.lr = tr.lr;
            nt.ls = tr.ls;
            nt.parentT = tr.parentT;
            if ((object)tr.parentT != null)
                tr.parentT.children[tr.parentT.children.IndexOf(tr)] = nt;
            nt.children.AddRange(tr.children);
            foreach (Transform child in nt.children)
                child.parentT = nt;
            tr.children.Clear();
            tr.destroyed = true;
            components[0] = nt;
            tr = nt;
            nt.awoken = true;
            return nt;
        }

        public T GetComponent<T>()
        {
            // Unity reports this case with a MissingReferenceException rather than an
            // InvalidOperationException.
            if (destroyed)
                throw new InvalidOperationException("The GameObject '" + name + "' has been destroyed but is still accessed.");
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        /// <summary>Self first, then children depth first; active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            return activeInHierarchy ? InChildren<T>(this) : default(T);
        }

        static T InChildren<T>(GameObject g)
        {
            if (!g.selfActive)
                return default(T);
            T found = g.GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in g.tr.children)
            {
                found = InChildren<T>(child.go);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; (object)t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy)
                    continue;
                T found = t.go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
                AllInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        static void AllInChildren<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.selfActive)
                return;
            foreach (Component c in g.components)
                if (c is T t)
                    list.Add(t);
            foreach (Transform child in g.tr.children)
                AllInChildren(child.go, includeInactive, list);
        }

        /// <summary>First live, active object with that name.</summary>
        public static GameObject Find(string name)
        {
            // Names are matched whole here, so a path such as "Parent/Child" never matches, while
            // Unity's GameObject.Find walks the hierarchy when the name contains '/'.
            foreach (GameObject go in Engine.objects)
                if (go.IsLive && go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        /// <summary>
        /// An undefined tag just yields null here, while Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (go.IsLive && go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledCalled;
        internal Engine.Messages msgs;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go?.tr; } }

        public override string name
        {
            get { return (object)go != null ? go.name : base.name; }
            set { if ((object)go != null) go.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string tag) { return go.tag == tag; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    /// <summary>Base of the game scripts: invokes and coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object routine = Engine.Call(m, this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, routine as IEnumerator, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
    }

    /// <summary>A data object that lives outside scenes.</summary>
    public class ScriptableObject : Object
    {
    }
}
