/// <summary>
/// What shared code reads from the running game; GameControllerManager returns one.
/// </summary>
public interface IGameController
{
    Car CarScript { get; }

    bool SnapshotsEnabled { get; }

    bool IsMultiplayer { get; }
}
