// Stand-in for the engine: the Animator state machine with its parameters, state behaviours and
// IK pass (the IK solve is the engine's; the stand-in keeps the weights it is given).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }

    /// <summary>Information about the current state, passed to state behaviours.</summary>
    public struct AnimatorStateInfo
    {
    }

    /// <summary>Script attached to an Animator state: told when the state is entered and each frame in it.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        internal StateMachineBehaviour CopyForAnimator()
        {
            return (StateMachineBehaviour)MemberwiseClone();
        }
    }

    /// <summary>
    /// Animator with one layer: states (with their behaviours) and bool-conditioned transitions are
    /// controller data that the host adds; the first state added is the entry state.
    /// </summary>
    public class Animator : Behaviour, IFrameStep
    {
        private class Transition
        {
            public string from;
            public string to;
            public string param;
            public bool value;
        }

        private Dictionary<string, List<StateMachineBehaviour>> states = new Dictionary<string, List<StateMachineBehaviour>>();
        private string entryState;
        private List<Transition> transitions = new List<Transition>();
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private List<string> played = new List<string>();
        private Dictionary<AvatarIKGoal, float> ikWeights = new Dictionary<AvatarIKGoal, float>();

        /// <summary>Host side: the state the animator is in (null before it entered one).</summary>
        public string currentState { get; private set; }

        /// <summary>Host side: names of the states entered, in order.</summary>
        public List<string> Played
        {
            get { return played; }
        }

        /// <summary>Host side: the look-at weight last set in the IK pass.</summary>
        public float lookAtWeight { get; private set; }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
            ikWeights[goal] = value;
        }

        public float GetIKPositionWeight(AvatarIKGoal goal)
        {
            float v;
            return ikWeights.TryGetValue(goal, out v) ? v : 0f;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
        }

        public void SetLookAtWeight(float weight)
        {
            lookAtWeight = weight;
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
        }

        /// <summary>Host side: adds a state with its behaviours; the first one added is the entry state.</summary>
        public void AddState(string name, params StateMachineBehaviour[] behaviours)
        {
            states[name] = new List<StateMachineBehaviour>(behaviours);
            if (entryState == null)
                entryState = name;
        }

        /// <summary>Host side: a transition taken when the bool parameter has the value (from null = any state).</summary>
        public void AddTransition(string from, string to, string boolParam, bool value)
        {
            transitions.Add(new Transition { from = from, to = to, param = boolParam, value = value });
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void Play(string stateName)
        {
            Enter(stateName);
        }

        private void Enter(string stateName)
        {
            currentState = stateName;
            played.Add(stateName);
            List<StateMachineBehaviour> list;
            if (!states.TryGetValue(stateName, out list))
                return;
            var info = new AnimatorStateInfo();
            foreach (var b in list.ToArray())
                b.OnStateEnter(this, info, 0);
        }

        void IFrameStep.FrameStep(float dt)
        {
            if (currentState == null)
            {
                if (entryState == null)
                    return;
                Enter(entryState);
            }
            foreach (var t in transitions)
            {
                if ((t.from == null || t.from == currentState) && t.to != currentState && GetBool(t.param) == t.value)
                {
                    Enter(t.to);
                    break;
                }
            }
            List<StateMachineBehaviour> list;
            if (currentState != null && states.TryGetValue(currentState, out list))
            {
                var info = new AnimatorStateInfo();
                foreach (var b in list.ToArray())
                    b.OnStateUpdate(this, info, 0);
            }
            Engine.SendMessage(gameObject, "OnAnimatorIK", 0);
        }

        protected internal override void OnAfterClone(Object source)
        {
            base.OnAfterClone(source);
            var src = (Animator)source;
            states = new Dictionary<string, List<StateMachineBehaviour>>();
            foreach (var pair in src.states)
                states[pair.Key] = pair.Value.ConvertAll(b => b.CopyForAnimator());
            transitions = new List<Transition>(src.transitions);
            bools = new Dictionary<string, bool>(src.bools);
            floats = new Dictionary<string, float>(src.floats);
            played = new List<string>();
            ikWeights = new Dictionary<AvatarIKGoal, float>();
        }
    }
}
