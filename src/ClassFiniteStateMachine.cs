using System;
using System.Collections.Generic;

/// <summary>
/// Finite state machine base class.
/// </summary>
public class ClassFiniteStateMachine<TState> where TState : State
{
    /// <summary>
    /// States are keyed by their runtime type, so there can be at most one instance per state
    /// class.
    /// </summary>
    private readonly Dictionary<Type, TState> _states;

    public ClassFiniteStateMachine()
    {
        _states = new Dictionary<Type, TState>();
        Locked = false;
    }

    /// <summary>
    /// Occurs when a state is successfully changed.
    /// </summary>
    public event Action<TState, TState> StateChanged;

    public bool Locked { get; set; }

    /// <summary>
    /// Adds a state to the StateMachine.
    /// </summary>
    /// <param name="instance">
    /// Instance for the state to be added.
    /// </param>
    public void AddState( TState instance )
    {
        Type type = instance.GetType();
        // A second instance of the same type is rejected instead of replacing the first.
        if ( !_states.ContainsKey( type ) )
        {
            _states.Add( type, instance );
        }
        else
        {
            throw new Exception( "You have already defined a state of type: " + type + "!" );
        }
    }

    public Type ActiveType
    {
        get
        {
            // Throws if no state has been set yet, because ActiveState starts out null.
            return ActiveState.GetType();
        }
    }

    public TState ActiveState
    {
        get;
        private set;
    }

    public void UpdateActiveState()
    {
        if ( ActiveState != null && ActiveState.StateUpdate != null )
        {
            ActiveState.StateUpdate();
        }
    }

    /// <summary>
    /// Changes the active state to a state of the specified <see cref="Type"/>.
    /// </summary>
    public void SetState<T>() where T : State
    {
        // While Locked, requests are ignored silently and StateChanged does not fire.
        if ( Locked ) return;

        TState oldState = ActiveState;

        Type type = typeof( T );

        // Lookup uses exactly T, so asking for a base class of a registered state fails.
        if ( !_states.ContainsKey( type ) )
        {
            throw new Exception( "You are trying to enter state: " + type + ", but it does not exist!" );
        }

        ActiveState = _states[ type ];
        // On the first transition there is no old state, so both arguments are the new state.
        // Listeners are told before the exit and enter hooks run.
        if ( StateChanged != null ) StateChanged( oldState ?? ActiveState, ActiveState );
        // Exit runs after ActiveState has already switched, so the exit hook sees the new state as
        // active.
        if ( oldState != null && oldState.StateExit != null ) oldState.StateExit();
        if ( ActiveState.StateEnter != null ) ActiveState.StateEnter();
    }
}
