// Stand-in for the engine: the legacy Animation component, its clips, states and events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>How PlayQueued starts its clip.</summary>
    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    /// <summary>A named method call at a time of a clip.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public int intParameter;
        public float floatParameter;
    }

    /// <summary>
    /// Clip data (asset): its length, events and curves; the host adds it to an Animation.
    /// </summary>
    public class AnimationClip : Object
    {
        private readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        /// <summary>One animated value: a field or property of a component on the object at a path.</summary>
        internal class Curve
        {
            public string relativePath;
            public Type type;
            public FieldInfo field;
            public PropertyInfo property;
            public AnimationCurve curve;
        }

        internal readonly List<Curve> curves = new List<Curve>();

        /// <summary>
        /// Unity's AnimationClip has only a parameterless constructor and a read-only length. Here
        /// the host gives the name and the length, and length can also be set later.
        /// </summary>
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Length in seconds.</summary>
        public float length { get; set; }

        /// <summary>
        /// Unity also lets events be replaced through a setter. Here there is only the getter, so
        /// events are added one at a time with AddEvent.
        /// </summary>
        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            eventList.Add(evt);
            eventList.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// Animates the named field or property of the component of the given type on the object at
        /// relativePath ("" is the animated object itself).
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = type.GetField(propertyName, flags);
            PropertyInfo property = field == null ? type.GetProperty(propertyName, flags) : null;
            // A name that is not a field or property of type, such as Unity's dotted
            // "localPosition.x", silently drops the curve here, while Unity accepts such paths.
            if (field != null || property != null)
                curves.Add(new Curve { relativePath = relativePath, type = type, field = field, property = property, curve = curve });
        }
    }

    /// <summary>The playback state of one clip in an Animation.</summary>
    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        internal AnimationState Copy()
        {
            return (AnimationState)MemberwiseClone();
        }
    }

    /// <summary>
    /// Legacy animation player: one clip plays at a time, queued clips follow; clip events call
    /// the named method on the behaviours of this GameObject as time passes them.
    /// </summary>
    public class Animation : Behaviour, IFrameStep
    {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private List<string> order = new List<string>();
        private List<AnimationState> queue = new List<AnimationState>();
        private AnimationState current;
        private float eventCursor;
        private List<string> played = new List<string>();

        /// <summary>The default clip for Play().</summary>
        public AnimationClip clip;

        /// <summary>Host side: names of the clips started, in order.</summary>
        public List<string> Played
        {
            get { return played; }
        }

        public bool isPlaying
        {
            get { return current != null; }
        }

        public AnimationState this[string name]
        {
            // An unknown name creates and stores an empty state here, where Unity gives null.
            // PlayQueued does the same.
            get { return State(name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            State(newName).clip = clip;
            if (this.clip == null)
                this.clip = clip;
        }

        public bool Play()
        {
            string name = null;
            if (clip != null)
            {
                foreach (var s in order)
                    if (states[s].clip == clip) { name = s; break; }
                if (name == null)
                    AddClip(clip, name = clip.name ?? string.Empty);
            }
            else if (order.Count > 0)
                name = order[0];
            if (name == null)
                return false;
            return Play(name);
        }

        public bool Play(string animation)
        {
            queue.Clear();
            // For a name it lacks, Unity plays nothing. Here the queue is still cleared, the empty
            // state is added to the table and its name to Played, and then false is returned.
            Start(State(animation));
            return states[animation].clip != null;
        }

        public AnimationState PlayQueued(string animation)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers);
        }

        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            var state = State(animation);
            if (queue == QueueMode.PlayNow || current == null)
                Start(state);
            else
                this.queue.Add(state);
            return state;
        }

        public bool IsPlaying(string name)
        {
            return current != null && current.name == name;
        }

        /// <summary>Applies the enabled states at their time (no pose to apply here).</summary>
        public void Sample()
        {
        }

        private AnimationState State(string name)
        {
            AnimationState s;
            if (!states.TryGetValue(name, out s))
            {
                s = new AnimationState { name = name };
                states[name] = s;
                order.Add(name);
            }
            return s;
        }

        private void Start(AnimationState state)
        {
            while (state != null)
            {
                played.Add(state.name);
                state.time = 0f;
                if (state.clip != null)
                {
                    current = state;
                    eventCursor = -1f;
                    return;
                }
                // A clip that was never added is done at once.
                current = null;
                state = Next();
            }
        }

        private AnimationState Next()
        {
            if (queue.Count == 0)
                return null;
            var next = queue[0];
            queue.RemoveAt(0);
            return next;
        }

        void IFrameStep.FrameStep(float dt)
        {
            var state = current;
            if (state == null)
                return;
            state.time += dt * state.speed;
            float end = state.length;
            // Clips have no wrap mode here. Each one stops at its end, or at 0 when speed is
            // negative, as Unity's Once does, where Unity would loop a Loop clip.
            bool done = state.speed >= 0f ? state.time >= end : state.time <= 0f;
            float upTo = Math.Min(state.time, end);
            foreach (var curve in state.clip.curves)
                Write(curve, curve.curve.Evaluate(upTo));
            foreach (var evt in state.clip.events)
            {
                if (evt.time > eventCursor && evt.time <= upTo)
                {
                    eventCursor = evt.time;
                    Fire(evt);
                    if (current != state || !this)
                        return;
                }
            }
            eventCursor = upTo;
            if (done)
            {
                state.time = 0f;
                current = null;
                Start(Next());
            }
        }

        /// <summary>Writes a curve's value into its field or property (a bool is true when not 0).</summary>
        private void Write(AnimationClip.Curve curve, float value)
        {
            Transform target = string.IsNullOrEmpty(curve.relativePath) ? transform : transform.Find(curve.relativePath);
            Component component = target == null ? null : target.gameObject.components.Find(curve.type.IsInstanceOfType);
            if (component == null)
                return;
            Type valueType = curve.field != null ? curve.field.FieldType : curve.property.PropertyType;
            object boxed = valueType == typeof(bool) ? (object)(value != 0f) : value;
            if (curve.field != null)
                curve.field.SetValue(component, boxed);
            else
                curve.property.SetValue(component, boxed);
        }

        private void Fire(AnimationEvent evt)
        {
            Engine.SendMessage(gameObject, evt.functionName, EventArgument(evt));
        }

        private object EventArgument(AnimationEvent evt)
        {
            foreach (var mb in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.gameObject != gameObject)
                    continue;
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != evt.functionName)
                            continue;
                        var ps = m.GetParameters();
                        if (ps.Length != 1)
                            return null;
                        var pt = ps[0].ParameterType;
                        if (pt == typeof(string)) return evt.stringParameter;
                        if (pt == typeof(int)) return evt.intParameter;
                        if (pt == typeof(float)) return evt.floatParameter;
                        if (pt == typeof(bool)) return evt.intParameter != 0;
                        if (pt.IsEnum) return Enum.ToObject(pt, evt.intParameter);
                        // Unity's AnimationEvent also carries an object reference parameter. This
                        // one has none, so a method taking an Object gets null.
                        if (pt == typeof(AnimationEvent)) return evt;
                        return null;
                    }
                }
            }
            return null;
        }

        protected internal override void OnAfterClone(Object source)
        {
            base.OnAfterClone(source);
            var src = (Animation)source;
            // The clip table and state settings are copied; playback is not.
            states = new Dictionary<string, AnimationState>();
            foreach (var pair in src.states)
            {
                var s = pair.Value.Copy();
                s.time = 0f;
                states[pair.Key] = s;
            }
            order = new List<string>(src.order);
            queue = new List<AnimationState>();
            current = null;
            played = new List<string>();
        }
    }
}
