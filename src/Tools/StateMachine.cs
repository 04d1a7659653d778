/*
 * Finite state machine keyed by TState, built fluently: State registers a StateInfo that takes
 * enter, exit and refresh callbacks plus a table of transitions. The first registered state
 * becomes Initial, and Start enters it. TryJump looks up a transition on Current and resolves the
 * target state, either fixed or computed at jump time. It then runs Exit, records the history
 * entry, switches Current, runs the jump's action, and finally runs the new state's Enter with
 * zero, one or two arguments. The bounded history keeps each left state with its Enter arguments,
 * so TryJumpBack can replay them. Callbacks run through SafeInvoke, which logs exceptions instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
using UnityEngine;
 
namespace Tools
{
    public class StateMachine<TState>
    {
        public class StateInfo
        {
            /// <summary>
            /// Keyed by the transition object with dictionary equality; PropTrig transitions are
            /// stored under a fresh GUID string instead, so passing the PropTrig itself to TryJump
            /// finds nothing.
            /// </summary>
            protected Dictionary<object, JumpInfo> mJumps = new Dictionary<object, JumpInfo>();
 
            public StateInfo(StateMachine<TState> machine, TState stateId, object context)
            {
                StateId = stateId;
                Context = context;
                Machine = machine;
            }
 
            public StateMachine<TState> Machine { get; private set; }
 
            public virtual TState StateId { get; protected set; }
            /// <summary>
            /// Typed object so it can hold an Action, Action&lt;T&gt; or Action&lt;T0, T1&gt;; the
            /// machine checks the runtime type to decide which arguments to pass.
            /// </summary>
            public virtual object Enter { get; protected set; }
            public virtual Action Exit { get; protected set; }
            public virtual Action Refresh { get; protected set; }
 
            public object Context { get; private set; }
 
            /// <summary>
            /// Plain cast, so it throws when Context holds an unrelated type.
            /// </summary>
            public T ContextAs<T>()
            {
                return (T)this.Context;
            }
 
            public StateInfo OnEnter(Action action)
            {
                Enter = action;
                return this;
            }
 
            public StateInfo OnRefresh(Action action)
            {
                Refresh = action;
                return this;
            }
 
            public StateInfo OnExit(Action action)
            {
                Exit = action;
                return this;
            }
 
            /// <summary>
            /// Registering the same non-PropTrig transition again overwrites its target; each
            /// PropTrig call adds a new entry and a new watch.
            /// </summary>
            public StateInfo Jump(object transition, TState state)
            {
                if (transition is nState.PropTrig)
                {
                    // The watch closure captures this key and calls TryJump with it, so only that
                    // callback can reach this entry.
                    string jumpId = Guid.NewGuid().ToString();
                    mJumps[jumpId] = new JumpInfo(state);
 
                    (transition as nState.PropTrig).Watch(() => Machine.TryJump(jumpId));
                }
                else
                    mJumps[transition] = new JumpInfo(state);
 
                return this;
            }
 
            /// <summary>
            /// The Func is called each time the jump fires, so the target can depend on state at
            /// that moment.
            /// </summary>
            public StateInfo Jump(object transition, Func<TState> onStateNameRequest)
            {
                if (transition is nState.PropTrig)
                {
                    string jumpId = Guid.NewGuid().ToString();
                    mJumps[jumpId] = new JumpInfo(onStateNameRequest);
                    
                    (transition as nState.PropTrig).Watch(() => Machine.TryJump(jumpId));
                }
                else
                    mJumps[transition] = new JumpInfo(onStateNameRequest);
 
                return this;
            }
 
            /// <summary>
            /// The action runs after the old state's Exit and after Current is switched, but before
            /// the new state's Enter.
            /// </summary>
            public StateInfo Jump(object transition, TState state, Action action)
            {
                if (transition is nState.PropTrig)
                {
                    string jumpId = Guid.NewGuid().ToString();
                    mJumps[jumpId] = new JumpInfo(state, action);
 
                    (transition as nState.PropTrig).Watch(() => Machine.TryJump(jumpId));
                }
                else
                    mJumps[transition] = new JumpInfo(state, action);
 
                return this;
            }
 
            public bool CanJump(object transition, out JumpInfo jumpInfo)
            {
                return mJumps.TryGetValue(transition, out jumpInfo);
            }
 
            public class JumpInfo
            {
                /// <summary>
                /// Left at default(TState) when only a Func is given; TryJump lets the Func result
                /// override it.
                /// </summary>
                public TState State;
                public Action Action;
                public Func<TState> OnStateNameRequest;
 
                public JumpInfo(TState state)
                {
                    State = state;
                }
 
                public JumpInfo(Func<TState> onStateNameRequest)
                {
                    OnStateNameRequest = onStateNameRequest;
                }
 
                public JumpInfo(TState state, Action action)
                {
                    State = state;
                    Action = action;
                }
            }
        }
 
        /// <summary>
        /// Snapshot pushed on the back stack: the state that was left, and the arguments its Enter
        /// was given when it was entered (null when its Enter did not run). TryJumpBack replays
        /// those arguments into that state's Enter. For example, TryJump(t, 5) into state A and
        /// then out of it stores (A, [5]), and going back calls A.Enter(5).
        /// </summary>
        public class HistoryInfo
        {
            public StateInfo State;
            public object[] Values;
 
            public HistoryInfo(StateInfo state)
            {
                State = state;
 
                // TryJump replaces this via an object initializer with the saved arguments, which
                // may be null.
                Values = new object[] { };
            }
 
            public HistoryInfo(StateInfo state, object value0)
            {
                State = state;
 
                Values = new object[] { value0 };
            }
 
            public HistoryInfo(StateInfo state, object value0, object value1)
            {
                State = state;
 
                Values = new object[] { value0, value1 };
            }
        }
 
        /// <summary>
        /// Adds an Enter overload taking one argument; both OnEnter versions write the same Enter,
        /// so the last call wins.
        /// </summary>
        public class StateInfo<T> : StateInfo
        {
            public StateInfo(StateMachine<TState> machine, TState stateId, object context)
                :
                base(machine, stateId, context)
            { }
 
            public StateInfo OnEnter(Action<T> action)
            {
                Enter = action;
                return this;
            }
        }
 
        public class StateInfo<T0, T1> : StateInfo
        {
            public StateInfo(StateMachine<TState> machine, TState stateId, object context)
                :
                base(machine, stateId, context)
            { }
 
            public StateInfo OnEnter(Action<T0, T1> action)
            {
                Enter = action;
                return this;
            }
        }
 
        /// <summary>
        /// Once a push makes the history hold more than this many entries, the oldest entry is
        /// dropped.
        /// </summary>
        private int mHistoryLength = 10;
        /// <summary>
        /// Registering an existing TState again replaces its StateInfo, and with it all of its
        /// transitions.
        /// </summary>
        private Dictionary<TState, StateInfo> mStates = new Dictionary<TState, StateInfo>();
        private LinkedList<HistoryInfo> mHistory = new LinkedList<HistoryInfo>();
        // The arguments Current's Enter was given, null when it did not run; saved with it on leaving.
        private object[] mValues;
 
        public StateMachine() { }
 
        public StateMachine(object context)
        {
            Context = context;
        }
 
        public StateInfo Current { get; private set; }
        public StateInfo Initial { get; private set; }
 
        public object Context { get; private set; }
 
        public T ContextAs<T>()
        {
            return (T)this.Context;
        }
 
        /// <summary>
        /// A new value is not applied right away; each later push drops at most one oldest entry.
        /// </summary>
        public int HistoryLenght
        {
            get { return mHistoryLength; }
            set { mHistoryLength = value; }
        }
 
        public StateInfo State(TState state)
        {
            var info = new StateInfo(this, state, this.Context);
            mStates[state] = info;
 
            // Only the first State call of any overload sets Initial; later registrations never
            // change it.
            if (Initial == null)
                Initial = info;
 
            return info;
        }
 
        public StateInfo<T> State<T>(TState state)
        {
            var info = new StateInfo<T>(this, state, this.Context);
            mStates[state] = info;
 
            if (Initial == null)
                Initial = info;
 
            return info;
        }
 
        public StateInfo<T0, T1> State<T0, T1>(TState state)
        {
            var info = new StateInfo<T0, T1>(this, state, this.Context);
            mStates[state] = info;
 
            if (Initial == null)
                Initial = info;
 
            return info;
        }
 
        public bool TryJump(object transition, bool saveHistory = true)
        {
            // Jumps do nothing until Start has set Current.
            if (Current == null)
                return false;
 
            StateInfo.JumpInfo jumpInfo;
            if (Current.CanJump(transition, out jumpInfo))
            {
                StateInfo newState;
 
                TState state = jumpInfo.State;
                 
                // A computed target takes precedence over the stored State.
                if (jumpInfo.OnStateNameRequest != null)
                    state = jumpInfo.OnStateNameRequest();
 
                // An unregistered target returns false before Exit runs, so the current state is
                // untouched.
                if (mStates.TryGetValue(state, out newState))
                {
                    if (Current.Exit != null)
                        this.SafeInvoke(Current.Exit);
 
                    if (saveHistory)
                    {
                        // Saves the state being left together with the arguments its Enter
                        // received.
                        mHistory.AddLast(new HistoryInfo(Current) { Values = mValues });
 
                        // Example: with length 10, the eleventh push removes the oldest entry,
                        // leaving 10.
                        if (this.HistoryLenght < mHistory.Count)
                            mHistory.RemoveFirst();
                    }
 
                    Current = newState;
                    // A plain Action Enter records empty arguments, while a null Enter or another
                    // arity records null, which tells TryJumpBack to skip Enter.
                    mValues = Current.Enter is Action ? new object[] { } : null;
 
                    if (jumpInfo.Action != null)
                        this.SafeInvoke(jumpInfo.Action);
 
                    // An Enter expecting arguments is not called by this overload, yet the jump
                    // still returns true.
                    if (Current.Enter is Action)
                        this.SafeInvoke(Current.Enter as Action);
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
 
        /// <summary>
        /// The value goes to an Action&lt;T&gt; Enter, or is ignored by a plain Action Enter. If
        /// Enter is neither, it is skipped, but the jump still succeeds.
        /// </summary>
        public bool TryJump<T>(object transition, T value, bool saveHistory = true)
        {
            if (Current == null)
                return false;
 
            StateInfo.JumpInfo jumpInfo;
            if (Current.CanJump(transition, out jumpInfo))
            {
                StateInfo newState;
 
                var state = jumpInfo.State;
 
                if (jumpInfo.OnStateNameRequest != null)
                    state = jumpInfo.OnStateNameRequest();
 
                if (mStates.TryGetValue(state, out newState))
                {
                    if (Current.Exit != null)
                        this.SafeInvoke(Current.Exit);
 
                    if (saveHistory)
                    {
                        mHistory.AddLast(new HistoryInfo(Current) { Values = mValues });
 
                        if (this.HistoryLenght < mHistory.Count)
                            mHistory.RemoveFirst();
                    }
 
                    Current = newState;
                    // The recorded arguments mirror which Enter branch below actually runs.
                    mValues = Current.Enter is Action<T> ? new object[] { value } : Current.Enter is Action ? new object[] { } : null;
 
                    if (jumpInfo.Action != null)
                        this.SafeInvoke(jumpInfo.Action);
 
                    if (Current.Enter is Action<T>)
                    {
                        this.SafeInvoke(Current.Enter as Action<T>, value);
                        return true;
                    }
                    else if (Current.Enter is Action)
                    {
                        this.SafeInvoke(Current.Enter as Action);
                        return true;
                    }
                    return true;
                }
            }
 
            return false;
        }
 
        public bool TryJump<T0, T1>(object transition, T0 value0, T1 value1, bool saveHistory = true)
        {
            if (Current == null)
                return false;
 
            StateInfo.JumpInfo jumpInfo;
            if (Current.CanJump(transition, out jumpInfo))
            {
                StateInfo newState;
 
                var state = jumpInfo.State;
 
                if (jumpInfo.OnStateNameRequest != null)
                    state = jumpInfo.OnStateNameRequest();
 
                if (mStates.TryGetValue(state, out newState))
                {
                    if (Current.Exit != null)
                        this.SafeInvoke(Current.Exit);
 
                    if (saveHistory)
                    {
                        mHistory.AddLast(new HistoryInfo(Current) { Values = mValues });
 
                        if (this.HistoryLenght < mHistory.Count)
                            mHistory.RemoveFirst();
                    }
 
                    Current = newState;
                    // Example: TryJump(t, 1, "a") into a state with Action<int, string> records
                    // [1, "a"] for replay.
                    mValues = Current.Enter is Action<T0, T1> ? new object[] { value0, value1 } : Current.Enter is Action ? new object[] { } : null;
 
                    if (jumpInfo.Action != null)
                        this.SafeInvoke(jumpInfo.Action);
 
                    if (Current.Enter is Action<T0, T1>)
                    {
                        this.SafeInvoke(Current.Enter as Action<T0, T1>, value0, value1);
                        return true;
                    }
                    else if (Current.Enter is Action)
                    {
                        this.SafeInvoke(Current.Enter as Action);
                        return true;
                    }
                    return true;
                }
            }
 
            return false;
        }
 
        /// <summary>
        /// Runs the current state's Refresh, if it has one; it changes nothing else and does
        /// nothing before Start.
        /// </summary>
        public void TryRefresh()
        {
            if (Current == null)
                return;
 
            if (Current.Refresh != null)
                this.SafeInvoke(Current.Refresh);
        }
 
        public void Start()
        {
            // Calling Start again exits the current state and re-enters Initial; history is kept.
            if (Current != null && Current.Exit != null)
                this.SafeInvoke(Current.Exit);
 
            if (Initial != null)
            {
                Current = Initial;
                mValues = Current.Enter is Action ? new object[] { } : null;
 
                if (Current.Enter is Action)
                    this.SafeInvoke(Current.Enter as Action);
            }
        }
 
        public void Start<T>(T value)
        {
            if (Current != null && Current.Exit != null)
                this.SafeInvoke(Current.Exit);
 
            // Unlike Start(), this requires Initial to have an Enter; without one Current is left
            // as it was.
            if (Initial != null && Initial.Enter != null)
            {
                Current = Initial;
                mValues = Current.Enter is Action<T> ? new object[] { value } : Current.Enter is Action ? new object[] { } : null;
 
                if (Current.Enter is Action<T>)
                    this.SafeInvoke(Current.Enter as Action<T>, value);
                else if (Current.Enter is Action)
                    this.SafeInvoke(Current.Enter as Action);
            }
        }
 
        public void Start<T0, T1>(T0 value0, T1 value1)
        {
            if (Current != null && Current.Exit != null)
                this.SafeInvoke(Current.Exit);
 
            if (Initial != null && Initial.Enter != null)
            {
                Current = Initial;
                mValues = Current.Enter is Action<T0, T1> ? new object[] { value0, value1 } : Current.Enter is Action ? new object[] { } : null;
 
                if (Current.Enter is Action<T0, T1>)
                    this.SafeInvoke(Current.Enter as Action<T0, T1>, value0, value1);
                else if (Current.Enter is Action)
                    this.SafeInvoke(Current.Enter as Action);
            }
        }
 
        /// <summary>
        /// Pops one entry and re-enters its state without adding to history. Enter is called by
        /// reflection with the values it was entered with, and skipped if it did not run then. It
        /// is not wrapped in SafeInvoke. Requires Current to be non-null whenever history is
        /// non-empty.
        /// </summary>
        public void TryJumpBack()
        {
            if (mHistory.Any())
            {
                // Takes the newest entry, so repeated calls walk back in reverse order of the
                // jumps.
                var history = mHistory.Last();
                mHistory.RemoveLast();
 
                if (history != null)
                {
                    // Exit runs through SafeInvoke, but Enter below does not, so an exception from
                    // Enter propagates.
                    if (Current.Exit != null)
                        this.SafeInvoke(Current.Exit);
 
                    Current = history.State;
                    mValues = history.Values;
                    // A null Values means Enter did not run when the state was first entered, so
                    // it is not run now either.
                    if (Current.Enter != null && mValues != null)
                    {
                        // Calling the delegate's Invoke method works for any arity; the saved
                        // arguments must match its parameters, and exceptions arrive wrapped in
                        // TargetInvocationException.
                        var invoker = Current.Enter.GetType().GetMethod("Invoke");
 
                        invoker.Invoke(Current.Enter, history.Values);
                    }
                }
            }
        }
 
        public void ClearHistory()
        {
            // Clears only the back stack; Current and its saved arguments stay as they are.
            mHistory.Clear();
        }
 
        /// <summary>
        /// Logging instead of rethrowing means a throwing Exit or Enter does not stop a jump from
        /// completing.
        /// </summary>
        private void SafeInvoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
 
        private void SafeInvoke<T>(Action<T> action, T value)
        {
            try
            {
                action(value);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
 
        private void SafeInvoke<T0, T1>(Action<T0, T1> action, T0 value0, T1 value1)
        {
            try
            {
                action(value0, value1);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
