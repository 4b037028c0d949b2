/*
 * Bundles enter, update and exit callbacks; invoking each public delegate runs the optional action
 * passed in first, then the matching overridable hook.
 */
using System;
using Object = UnityEngine.Object;

public class State
{
    public Action StateEnter;
    public Action StateExit;
    public Action StateUpdate;

    /// <summary>
    /// Only subclasses can construct a state; adding a null action leaves the delegate unchanged.
    /// </summary>
    protected State(Action enter = null, Action update = null, Action exit = null)
    {
        StateEnter += enter;
        StateEnter += Enter;

        StateUpdate += update;
        StateUpdate += Update;

        StateExit += exit;
        StateExit += Exit;
    }

    protected virtual void Enter()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void Exit()
    {
    }
}
