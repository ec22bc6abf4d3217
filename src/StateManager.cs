/*
 * Keeps a stack of IState objects and creates a fresh instance by type name for every change or
 * push. Initialize must run before any other call, because the list is null until then. Update
 * ticks every state on the stack, bottom to top, not only the top. ChangeState replaces the top,
 * PushState adds one, and PopState removes one, each calling OnExit before removal and OnEnter
 * after adding.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class StateManager
{
    private List<IState> _currentStates;

    private StateManager() { }

    public static readonly StateManager Instance = new StateManager();

    public void Initialize()
    {
        _currentStates = new List<IState>();
    }

    public void Update()
    {
        for (int i = 0; i < _currentStates.Count; ++i)
        {
            _currentStates[i].Update();
        }
    }

    public void Dispose()
    {
        // OnExit runs bottom to top, then the stack is emptied; PopAllState does the same.
        for (int i = 0; i < _currentStates.Count; ++i)
        {
            _currentStates[i].OnExit();
        }

        _currentStates.Clear();
    }

    public string CurrentStateName
    {
        get
        {
            IState state = CurrentState();
            return state == null ? string.Empty : state.Name();
        }
    }

    /// <summary>
    /// 修改当前State
    /// </summary>
    public void ChangeState(string name)
    {
        IState nextState = GetState(name);
        IState state = CurrentState();

        if (state != null)
        {
            if (nextState == state)
            {
                Logger.Error("change to a same state: " + name);
            }

            state.OnExit();
            _currentStates.RemoveAt(_currentStates.Count - 1);
        }

        _currentStates.Add(nextState);


        // If OnEnter throws, the error is logged and the new state stays on top, whereas PushState
        // removes it.
        try
        {
            nextState.OnEnter();

        }
        catch (System.Exception e)
        {
            Logger.Error("Change State Error." + name + " with: " + e.Message + "\n StackTrack:" + e.StackTrace);
        }
    }

    /// <summary>
    /// 获取当前State
    /// </summary>
    public IState CurrentState()
    {
        IState state;

        if (_currentStates.Count == 0)
        {
            IState nullState = null;
            state = nullState;
        }
        else
        {
            state = _currentStates[_currentStates.Count - 1];
        }

        return state;
    }

    public void PushState(string name)
    {
        IState nextState = GetState(name);
        IState state = CurrentState();

        if (state != null)
        {
            if (nextState == state)
            {
                Logger.Error("push a same state with top: " + name);
            }
        }

        _currentStates.Add(nextState);

        try
        {
            nextState.OnEnter();
        }
        catch (System.Exception e)
        {
            // The failed state is removed again, so the previous top becomes current once more.
            _currentStates.RemoveAt(_currentStates.Count - 1);
            Logger.Error("Change State Error." + name + " with: " + e.Message);
        }
    }

    public void PopState()
    {
        IState state = CurrentState();
        if (state == null)
        {
            // Popping an empty stack throws, unlike the other calls, which log.
            throw new System.Exception("pop a empty stack.");
        }
        state.OnExit();
        _currentStates.RemoveAt(_currentStates.Count - 1);

        state = CurrentState();
    }

    public void PopAllState()
    {
        for (int i = 0; i < _currentStates.Count; ++i)
        {
            _currentStates[i].OnExit();
        }

        _currentStates.Clear();
    }

    private IState GetState(string name)
    {
        return CreateState(name);
    }

    private IState CreateState(string stateFileName)
    {
        string path = stateFileName;

        // The name must be a full type name in this assembly, matched case-insensitively, with a
        // public parameterless constructor; an unknown name or a type that is not an IState gives
        // null.
        IState res = Assembly.GetExecutingAssembly().CreateInstance(path, true) as IState;

        if (res == null) Logger.Error("Unknown State Type: " + path);

        return res;
    }
}
