// Stand-in for PlayMaker (Hutong Games): a plain stand-in with only the members the game calls. The
// host defines each FSM graph in code (AddState, AddTransition, AddGlobalTransition); the actions
// are delegates that receive the owning PlayMakerFSM, so a cloned prefab acts on its own object.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public Fsm Fsm = new Fsm();

    public string ActiveStateName { get { return Fsm.ActiveStateName; } }
    public FsmVariables FsmVariables { get { return Fsm.Variables; } }

    public void SendEvent(string eventName) { Fsm.Event(eventName); }

    public void Reset()
    {
        Fsm.Stop();
        Fsm.Start();
    }

    void Awake() { Fsm.Owner = this; }
    void Start() { Fsm.Start(); }
    void Update() { Fsm.Tick(); }
    void OnTriggerEnter(Collider other) { Fsm.Event("TRIGGER ENTER"); }
    void OnCollisionEnter(Collision collision) { Fsm.Event("COLLISION ENTER"); }
}

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        internal Action<PlayMakerFSM> enter, everyFrame;
        internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

        public string Name { get; internal set; }
    }

    public class FsmFloat
    {
        public float Value { get; set; }
    }

    public class FsmVariables
    {
        internal Dictionary<string, FsmFloat> floats = new Dictionary<string, FsmFloat>();

        /// <summary>The named float, made (0) on first ask.</summary>
        public FsmFloat GetFsmFloat(string name)
        {
            FsmFloat variable;
            if (!floats.TryGetValue(name, out variable))
                floats[name] = variable = new FsmFloat();
            return variable;
        }
    }

    /// <summary>The graph is shared with clones; the active state and the variables are their own.</summary>
    public class Fsm : ICloneable
    {
        static readonly FsmState none = new FsmState { Name = "" };

        Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
        Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
        string startState;
        FsmState active;
        FsmState previous = none;

        internal PlayMakerFSM Owner;
        public FsmVariables Variables { get; private set; }

        public Fsm() { Variables = new FsmVariables(); }

        public string ActiveStateName { get { return active != null ? active.Name : ""; } }
        public FsmState PreviousActiveState { get { return previous; } }

        /// <summary>The first state added is the start state.</summary>
        public void AddState(string name, Action<PlayMakerFSM> enter = null, Action<PlayMakerFSM> everyFrame = null)
        {
            states[name] = new FsmState { Name = name, enter = enter, everyFrame = everyFrame };
            startState = startState ?? name;
        }

        public void AddTransition(string from, string eventName, string to) { states[from].transitions[eventName] = to; }
        public void AddGlobalTransition(string eventName, string to) { globalTransitions[eventName] = to; }

        public void Start() { Enter(states[startState]); }

        public void Stop()
        {
            if (active != null)
                previous = active;
            active = null;
        }

        /// <summary>Follows the active state's transition for the event, else a global one; ignored
        /// while stopped or while the component is disabled.</summary>
        public void Event(string eventName)
        {
            string target;
            if (active == null || !Owner.isActiveAndEnabled)
                return;
            if (active.transitions.TryGetValue(eventName, out target) || globalTransitions.TryGetValue(eventName, out target))
                Enter(states[target]);
        }

        internal void Tick()
        {
            if (active != null && active.everyFrame != null)
                active.everyFrame(Owner);
        }

        /// <summary>A state with no every-frame action sends FINISHED after its enter action.</summary>
        void Enter(FsmState state)
        {
            if (active != null)
                previous = active;
            active = state;
            if (state.enter != null)
                state.enter(Owner);
            if (state.everyFrame == null && active == state)
                Event("FINISHED");
        }

        public object Clone()
        {
            var copy = (Fsm)MemberwiseClone();
            copy.Variables = new FsmVariables();
            foreach (var pair in Variables.floats)
                copy.Variables.GetFsmFloat(pair.Key).Value = pair.Value.Value;
            return copy;
        }
    }
}
