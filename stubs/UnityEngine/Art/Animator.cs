// Stand-in for UnityEngine.Animator, AnimatorStateInfo, RuntimeAnimatorController and StateMachineBehaviour (Unity engine): no animation is played; an Animator keeps its parameters and the state last played, and calls the state's behaviours on enter, each frame and on exit.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Keeps an animator's parameters in dictionaries and one current state, with no animation
    /// played. Play and CrossFade look a state up by its name's hash among the controller's
    /// declared states, or accept any name when none are declared, then call the old state's exit
    /// behaviours and the new state's enter behaviours. A shared per-frame hook calls the update
    /// behaviours of each live, enabled animator whose controller has behaviours. If no state was
    /// played yet, that hook first enters the controller's first declared state.
    /// </summary>
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name, tag;
        internal int hash;

        /// <summary>The state's name, or its full path on the base layer ("Base Layer.Run").</summary>
        public bool IsName(string name)
        {
            return this.name != null && (name == this.name || name == "Base Layer." + this.name) || Animator.StringToHash(name) == hash;
        }
        public bool IsTag(string tag) { return this.tag != null && tag == this.tag; }
    }

    /// <summary>The editor's animator controller. The start declares its states (the first is the default one), with
    /// their tags and behaviours; a controller without declared states accepts any state name.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name, tag;
            public int hash;
            public StateMachineBehaviour[] behaviours;
        }

        internal readonly List<State> states = new List<State>();
        internal bool hasBehaviours;

        public RuntimeAnimatorController AddState(string name, string tag, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, tag = tag, hash = Animator.StringToHash(name), behaviours = behaviours ?? new StateMachineBehaviour[0] });
            if (behaviours != null && behaviours.Length > 0) hasBehaviours = true;
            return this;
        }

        internal State Find(int hash) { return states.Find(s => s.hash == hash); }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> live = new List<Animator>();

        /// <summary>
        /// These are stored only and change nothing here, whereas in Unity speed scales playback
        /// and applyRootMotion lets the animation move the transform.
        /// </summary>
        public bool applyRootMotion;
        public float speed = 1f;
        RuntimeAnimatorController controller;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();   // bools and triggers
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] RuntimeAnimatorController.State current;
        [NonSerialized] string currentName;
        [NonSerialized] int currentHash;

        public Animator()
        {
            live.Add(this);
            Engine.EachFrame -= UpdateAll;
            Engine.EachFrame += UpdateAll;
        }

        public static int StringToHash(string name)
        {
            byte[] b = Encoding.UTF8.GetBytes(name ?? "");
            return (int)(Png.Crc32(b, 0, b.Length) ^ 0xFFFFFFFFu);
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(controller, value)) return;
                controller = value;
                current = null; currentName = null; currentHash = 0;
            }
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
        public void SetTrigger(string name) { bools[name] = true; }
        public void ResetTrigger(string name) { bools[name] = false; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int i; return ints.TryGetValue(name, out i) ? i : 0; }

        /// <summary>
        /// The layer argument is ignored and one state is kept for the whole animator, whereas
        /// Unity keeps a state per layer. normalizedTime only decides whether playing the current
        /// state again re-runs its exit and enter behaviours.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            GoTo(StringToHash(stateName), stateName, normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            GoTo(stateNameHash, null, normalizedTime);
        }
        /// <summary>Never: a cross-fade goes to its state at once (no blending here).</summary>
        public bool IsInTransition(int layerIndex) { return false; }
        /// <summary>Goes to the state at once (no blending here).</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            GoTo(StringToHash(stateName), stateName, 0f);
        }

        /// <summary>Until a state is played, the animator is in its controller's default state (the first declared).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (currentName != null || controller == null || controller.states.Count == 0) return Info();
            RuntimeAnimatorController.State d = controller.states[0];
            return new AnimatorStateInfo { name = d.name, hash = d.hash, tag = d.tag };
        }

        AnimatorStateInfo Info()
        {
            return new AnimatorStateInfo { name = currentName, hash = currentHash, tag = current == null ? null : current.tag };
        }

        void GoTo(int hash, string name, float normalizedTime)
        {
            RuntimeAnimatorController.State next = null;
            if (controller != null && controller.states.Count > 0)
            {
                next = controller.Find(hash);
                if (next == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
                name = next.name;
            }
            if (hash == currentHash && currentName != null && float.IsNegativeInfinity(normalizedTime)) return;
            Call(current, 2);
            current = next; currentName = name ?? ""; currentHash = hash;
            Call(current, 0);
        }

        void EnterDefault()
        {
            current = controller.states[0]; currentName = current.name; currentHash = current.hash;
            Call(current, 0);
        }

        void Call(RuntimeAnimatorController.State state, int which)
        {
            if (state == null || state.behaviours.Length == 0 || !isActiveAndEnabled) return;
            foreach (StateMachineBehaviour b in state.behaviours)
            {
                if (current != state) return;
                try
                {
                    if (which == 0) b.OnStateEnter(this, Info(), 0);
                    else if (which == 1) b.OnStateUpdate(this, Info(), 0);
                    else b.OnStateExit(this, Info(), 0);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void UpdateAll()
        {
            live.RemoveAll(a => a.destroyed || a.go != null && a.go.destroyed);
            foreach (Animator a in live.ToArray())
            {
                if (a.destroyed || a.go == null || a.go.IsAsset || !a.isActiveAndEnabled || a.controller == null || !a.controller.hasBehaviours) continue;
                if (a.currentName == null) { a.EnterDefault(); continue; }
                a.Call(a.current, 1);
            }
        }
    }
}
