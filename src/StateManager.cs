using System;
using HyperCasual;
using UniRx;

/// <summary>
/// Holds the game's states and the current one. Shifting fires the new state's OnStart; each
/// physics step fires the current state's OnFixedUpdate.
/// </summary>
public class StateManager : SingletonMonoBehaviour<StateManager>
{
    public class State
    {
        internal readonly Subject<Unit> onStart = new Subject<Unit>();
        internal readonly Subject<Unit> onFixedUpdate = new Subject<Unit>();

        public State(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IObservable<Unit> OnStart
        {
            get { return onStart; }
        }

        public IObservable<Unit> OnFixedUpdate
        {
            get { return onFixedUpdate; }
        }
    }

    public static State Title { get; private set; }
    public static State Matching { get; private set; }
    public static State CountDown { get; private set; }
    public static State Game { get; private set; }
    public static State LosePlayer { get; private set; }
    public static State Result { get; private set; }
    public static State Success { get; private set; }

    public State Current { get; private set; }

    /// <summary>
    /// Makes the states anew, so each scene starts with no subscribers from an earlier one.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Title = new State("Title");
        Matching = new State("Matching");
        CountDown = new State("CountDown");
        Game = new State("Game");
        LosePlayer = new State("LosePlayer");
        Result = new State("Result");
        Success = new State("Success");
    }

    public void ShiftTo(State state)
    {
        Current = state;
        state.onStart.OnNext(Unit.Default);
    }

    void FixedUpdate()
    {
        if (Current != null)
        {
            Current.onFixedUpdate.OnNext(Unit.Default);
        }
    }
}
