// Stand-in for PlayMaker (Hutong Games): a plain stand-in with only the members the game calls.
// The host defines each FSM graph in code (AddState, AddTransition, AddGlobalTransition); the
// actions are delegates that receive the owning PlayMakerFSM component.
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
    public Fsm Fsm = new Fsm();

    public string ActiveStateName => Fsm.ActiveStateName;

    public FsmVariables FsmVariables => Fsm.Variables;

    public void SendEvent(string eventName) => Fsm.Event(eventName);

    /// <summary>Stops the FSM and starts it again from its start state.</summary>
    public void Reset()
    {
        Fsm.Owner = this;
        Fsm.Stop();
        Fsm.Start();
    }

    void Awake() => Fsm.Owner = this;

    void Start()
    {
        Fsm.Owner = this;
        if (!Fsm.Started)
        {
            Fsm.Start();
        }
    }

    void Update() => Fsm.UpdateState();

    void OnTriggerEnter(Collider other) => Fsm.Event("TRIGGER ENTER");

    void OnCollisionEnter(Collision collision) => Fsm.Event("COLLISION ENTER");
}

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        internal readonly Action<PlayMakerFSM> enter;
        internal readonly Action<PlayMakerFSM> everyFrame;
        internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

        public FsmState(string name, Action<PlayMakerFSM> enter = null, Action<PlayMakerFSM> everyFrame = null)
        {
            Name = name;
            this.enter = enter;
            this.everyFrame = everyFrame;
        }

        public string Name { get; private set; }
    }

    public class FsmFloat
    {
        public string Name { get; set; }
        public float Value { get; set; }
    }

    public class FsmVariables
    {
        readonly Dictionary<string, FsmFloat> floats = new Dictionary<string, FsmFloat>();

        /// <summary>Returns the named float, created (0) on first ask.</summary>
        public FsmFloat GetFsmFloat(string name)
        {
            FsmFloat variable;
            if (!floats.TryGetValue(name, out variable))
            {
                variable = new FsmFloat { Name = name };
                floats[name] = variable;
            }
            return variable;
        }

        internal FsmVariables Copy()
        {
            FsmVariables copy = new FsmVariables();
            foreach (KeyValuePair<string, FsmFloat> pair in floats)
            {
                copy.floats[pair.Key] = new FsmFloat { Name = pair.Key, Value = pair.Value.Value };
            }
            return copy;
        }
    }

    public class Fsm : ICloneable
    {
        /// <summary>The graph (scene data), shared between a prefab's FSM and its clones.</summary>
        class Graph
        {
            public readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
            public readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
            public string startState;
        }

        const int MaxChainedTransitions = 1000;
        static readonly FsmState NoState = new FsmState(string.Empty);

        Graph graph = new Graph();
        FsmState active;
        FsmState previous;
        int chainDepth;

        public string Name = "FSM";

        public PlayMakerFSM Owner { get; internal set; }

        public FsmVariables Variables { get; private set; } = new FsmVariables();

        public bool Started { get; private set; }

        /// <summary>The state entered on Start: the first state added unless set.</summary>
        public string StartState
        {
            get => graph.startState;
            set => graph.startState = value;
        }

        /// <summary>Never null: an empty-named state when none is active.</summary>
        public FsmState ActiveState => active ?? NoState;

        public string ActiveStateName => active != null ? active.Name : string.Empty;

        /// <summary>Never null: an empty-named state before the first transition.</summary>
        public FsmState PreviousActiveState => previous ?? NoState;

        public FsmState AddState(string name, Action<PlayMakerFSM> enter = null, Action<PlayMakerFSM> everyFrame = null)
        {
            FsmState state = new FsmState(name, enter, everyFrame);
            graph.states[name] = state;
            if (graph.startState == null)
            {
                graph.startState = name;
            }
            return state;
        }

        public void AddTransition(string from, string eventName, string to) => GetState(from).transitions[eventName] = to;

        public void AddGlobalTransition(string eventName, string to) => graph.globalTransitions[eventName] = to;

        public void Start()
        {
            if (graph.startState == null)
            {
                return;
            }
            Started = true;
            EnterState(GetState(graph.startState));
        }

        public void Stop()
        {
            Started = false;
            if (active != null)
            {
                previous = active;
            }
            active = null;
        }

        /// <summary>Follows the active state's transition for the event, else a global one.</summary>
        public void Event(string eventName)
        {
            if (!Started || active == null || !OwnerAwake())
            {
                return;
            }
            string target;
            if (!active.transitions.TryGetValue(eventName, out target)
                && !graph.globalTransitions.TryGetValue(eventName, out target))
            {
                return;
            }
            EnterState(GetState(target));
        }

        /// <summary>Runs the active state's every-frame action (called from the component's Update).</summary>
        internal void UpdateState()
        {
            if (Started && active != null && active.everyFrame != null)
            {
                active.everyFrame(Owner);
            }
        }

        public object Clone()
        {
            Fsm copy = new Fsm();
            copy.graph = graph;
            copy.Name = Name;
            copy.Variables = Variables.Copy();
            return copy;
        }

        void EnterState(FsmState state)
        {
            if (chainDepth >= MaxChainedTransitions)
            {
                throw new InvalidOperationException("FSM '" + Name + "' loops through states without stopping at '" + state.Name + "'");
            }
            chainDepth++;
            try
            {
                if (active != null)
                {
                    previous = active;
                }
                active = state;
                if (state.enter != null)
                {
                    state.enter(Owner);
                }
                // A state with nothing to do each frame finishes right after entering.
                if (state.everyFrame == null && active == state && Started)
                {
                    Event("FINISHED");
                }
            }
            finally
            {
                chainDepth--;
            }
        }

        FsmState GetState(string name)
        {
            FsmState state;
            if (!graph.states.TryGetValue(name, out state))
            {
                throw new ArgumentException("FSM '" + Name + "' has no state '" + name + "'");
            }
            return state;
        }

        bool OwnerAwake() => ReferenceEquals(Owner, null) || (Owner && Owner.enabled && Owner.gameObject.activeInHierarchy);
    }
}
