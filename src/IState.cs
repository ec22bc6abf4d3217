/// <summary>
/// A game state held by StateManager, created by name through reflection.
/// </summary>
public interface IState
{
    bool IsState(string name);

    string Name();

    void OnEnter();

    void OnExit();

    void Update();
}
